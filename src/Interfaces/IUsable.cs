/*
 * Interaction contract; CanUse defaults to true unless an implementer overrides it.
 */
namespace Interfaces
{
    public interface IUsable
    {
        void Use();


        public bool CanUse()
        {
            return true;
        }
    }
}
