// Stands in for Unity's ParticleSystem: nothing is simulated, so there are never any particles; module settings are kept.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool emissionEnabled = true;

        public int particleCount
        {
            get { return 0; }
        }

        // A view onto the system: setting through a copy changes the system.
        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }
    }
}
