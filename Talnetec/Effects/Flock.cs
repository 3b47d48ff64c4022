/*
 * Runs a boid flock as an effect: Initialize seeds 50 boids, each Draw steps the FlockPool with
 * Timer and renders it, and the cohesion weight is exposed as a parameter.
 */
using System.ComponentModel;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class Flock : Effect
	{
        FlockPool pool = new FlockPool();

        [Parameter]
        [DefaultValue(10.0f)]
        public float CohesionFactor
        {
            get { if (pool != null) return pool.CohesionFactor; else return -1.0f; }
            set { pool.CohesionFactor = value; }
        }


		public override void Initialize()
		{
            pool.Reset(50);
		}

		public override object Draw()
		{
            pool.Update((float)Timer);
            pool.Render();
            return 0;
		}
	}
}
