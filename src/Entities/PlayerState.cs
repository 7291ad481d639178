/*
 * States the player can be in: no special state, dialogue, or pause.
 */
namespace Entities
{
    public enum PlayerState 
    {
        None, 
        Dialogue, 
        Pause
    }
}
