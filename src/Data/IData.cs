namespace Data
{
    /// <summary>
    /// A kind of game data that GlobalData holds; the kinds it saves are ISavableData too.
    /// </summary>
    public interface IData
    {
    }
}
