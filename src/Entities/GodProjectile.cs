/*
 * Homing projectile spawned by the god. Every physics step it turns to face Player and pushes
 * itself forward, and on touching the player it deals 1 damage and destroys itself. Any damage it
 * takes also destroys it.
 */
using Interfaces;
using UnityEngine;

namespace Entities
{
    [RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
    public class GodProjectile : MonoBehaviour, IDamageable
    {
        [SerializeField] private float _speed;
        /// <summary>
        /// Must be set before the first FixedUpdate, which reads its transform each step.
        /// </summary>
        public Player Player { get; set; }

        private Rigidbody2D _rigidbody2D;


        private void Start()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
        }


        private void OnTriggerEnter2D(Collider2D other)
        {
            var component = other.GetComponent<Player>();

            if (component != null)
            {
                component.Damage(1);
                Die();
            }
        }


        public void FixedUpdate()
        {
            var direction = Player.transform.position - transform.position;
            direction.Normalize();
            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            
            transform.rotation = Quaternion.Euler(0, 0, angle);
            
            // An impulse is added every physics step, so speed keeps growing along the facing
            // direction rather than staying at _speed.
            _rigidbody2D.AddForce(transform.right * _speed, ForceMode2D.Impulse);
        }


        public void Damage(uint value)
        {
            Die();
        }
        
        
        public void Die()
        {
            Destroy(gameObject);
        }
    }
}
