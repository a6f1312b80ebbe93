/*
 * Holds one extra velocity: its starting value, its current decayed value, and the percentage
 * absorbed per second.
 */
using UnityEngine;

namespace Assets.Scripts.Movement.Dto
{
    public class AdditionalVelocityDto
    {
        public Vector2? StartAdditionalVelocity { get; set; }

        public Vector2? CurrentAdditionalVelocity { get; set; }

        public float AbsorbationPercentagePerSec { get; set; }
    }
}
