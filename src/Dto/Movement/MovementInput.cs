namespace Dto.Movement
{
    /// <summary>
    /// What a character's controller asks of its mover in one step.
    /// </summary>
    public class MovementInput
    {
        public float MovementSpeedX { get; set; }

        public bool IsJumping { get; set; }
    }
}
