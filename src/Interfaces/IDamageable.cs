/*
 * Contract for objects that take unsigned damage amounts and can die.
 */
namespace Interfaces
{
    public interface IDamageable
    {
        public void Damage(uint value);
        public void Die();
    }
}
