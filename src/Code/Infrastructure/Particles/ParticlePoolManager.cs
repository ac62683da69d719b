/*
 * One pool manager class behind two interfaces, one named for Fabric and one for Service; none of
 * them declares members.
 */
namespace Code.Infrastructure.Particles
{
    public interface IParticlePoolManagerForFabric
    {
    }

    public interface IParticlePoolManagerForService
    {
    }

    public class ParticlePoolManager : IParticlePoolManagerForFabric, IParticlePoolManagerForService
    {
    }
}
