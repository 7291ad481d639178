namespace Data
{
    /// <summary>
    /// Parameterless callback. Handlers such as World.OnDataChanged read the data again themselves.
    /// </summary>
    public delegate void DataEventFunc();
}
