/*
 * Names the two sides a player can belong to.
 */
namespace Match
{
    public enum Team
    {
        One, Two
    }
}
