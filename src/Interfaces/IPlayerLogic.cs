namespace Interfaces
{
    /// <summary>
    /// A part of the player's behaviour held in Player's serialized logics list.
    /// </summary>
    public interface IPlayerLogic
    {
        /// <summary>
        /// Takes the logic's handlers off the input actions, which outlive the player's scene.
        /// </summary>
        void Release();
    }
}
