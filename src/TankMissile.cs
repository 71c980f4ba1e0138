/*
 * A tank shell that travels left at its own speed plus the player's and damages the player on
 * contact, then destroys itself; reaching the end line also destroys it.
 */
using UnityEngine;

public class TankMissile : MonoBehaviour
{
    public float moveSpeed = 20f;
    [HideInInspector]
    public float damage;
    private void Update()
    {
        transform.Translate(Vector3.left * (moveSpeed + GameManager.playerMoveSpeed) * Time.deltaTime);
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {

            GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            // Damage applies in every state; only the effect below depends on the puff, boost and
            // summon states.
            gameManager.TakeDamage(damage);
            if (!gameManager.puffState && !gameManager.boostState && !gameManager.motherMaggotSummonState)
            {
                gameManager.ActiveExplosionEffect(transform.position, 1);
            }
            Destroy(gameObject);
        }
        if (coll.CompareTag("EndLine"))
        {
            Destroy(gameObject);
        }
    }

}
