/*
 * A particle service contract and its implementation, neither of which declares members.
 */
namespace Code.Infrastructure.Particles
{
    public interface IParticleService
    {
    }

    public class ParticleService : IParticleService
    {
    }
}
