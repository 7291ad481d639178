/*
 * Saved progress: the boss-kill flag, the current stage and the held item ids.
 */
using System.Collections.Generic;

namespace Data
{
    public class SavablePlayerData : ISavableData, IData
    {
        public bool HasKillGod;
        public int Stage;
        public HashSet<int> Items = new HashSet<int>();
    }
}
