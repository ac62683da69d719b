/*
 * A volume service contract and its implementation, neither of which declares members.
 */
namespace Code.Infrastructure.Volume
{
    public interface IVolumeService
    {
    }

    public class VolumeService : IVolumeService
    {
    }
}
