/*
 * Snow effect screen whose closing waits for its particles to finish. Open pre-simulates startTime
 * seconds so snow is already falling. Close stops emission and flags the close, and Update calls
 * the base Close once no particle is alive.
 */
using FensaTra;
using UnityEngine;

namespace MrRight3D
{
    public class SnowUI : UIBase
    {
        public int startTime;

        ParticleSystem _particle;
        bool _needClose;

        private void Awake()
        {
            _particle = GetComponentInChildren<ParticleSystem>();
        }

        private void Update()
        {
            // IsAlive(true) also checks child systems, so the close waits for every remaining
            // flake.
            if (_needClose && _particle && !_particle.IsAlive(true))
            {
                _needClose = false;
                base.Close();
            }
        }

        public override void Open()
        {
            base.Open();
            _particle.Simulate(startTime);
            _particle.Play();
            _needClose = false;
        }

        public override void Close()
        {
            _particle.Stop();
            _needClose = true;
        }
    }
}
