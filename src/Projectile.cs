using UnityEngine;

// An enemy's shot, handed out by ObjectPooler: a guided one flies at the player, an unguided one
// along its own rotation. It deals its damage to the player and goes back to the pool.
public class Projectile : MonoBehaviour
{
    public float moveSpeed = 8f;
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public bool guided;

    private Transform player;
    private GameManager gameManager;

    private void Awake()
    {
        player = GameObject.Find("Player").transform;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void Update()
    {
        if (guided)
        {
            transform.position = transform.position + (player.position - transform.position).normalized * moveSpeed * Time.deltaTime;
        }
        else
        {
            transform.Translate(Vector3.right * moveSpeed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            gameManager.TakeDamage(damage);
            gameObject.SetActive(false);
        }
        if (coll.CompareTag("EndLine"))
        {
            gameObject.SetActive(false);
        }
    }
}
