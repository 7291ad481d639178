namespace Interfaces
{
    /// <summary>
    /// A part of the player's behaviour held in Player's serialized logics list.
    /// </summary>
    public interface IPlayerLogic
    {
    }
}
