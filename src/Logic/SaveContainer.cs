/*
 * Serializable store of save blocks keyed by string, holding values of any type.
 */
using System.Collections.Generic;

namespace Logic
{
    [System.Serializable]
    public class SaveContainer
    {
        public Dictionary<string, object> Blocks = new();
    }
}
