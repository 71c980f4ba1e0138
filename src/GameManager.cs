/*
 * Tracks one run. Update adds playerMoveSpeed per second of scaled time to distance until gameOver
 * is set. TakeDamage ignores hits while any of the three protective states is on; the hit that
 * takes health to zero or below sets gameOver and stores the distance in DataManager when it beats
 * the record. The effect methods drop a copy of a template and destroy it a second later.
 */
using UnityEngine;

// The run: distance, the lane band, the player's health and the states that protect it.
public class GameManager : MonoBehaviour
{
    public static float playerMoveSpeed = 3f;

    public float distance;
    public float enemyDamageRate = 0.01f;
    public float minY = -3f;
    public float maxY = 1f;
    public float playerHealth = 100f;

    public bool gameOver;
    public bool boostState;
    public bool puffState;
    public bool motherMaggotSummonState;

    public GameObject bleedEffect;
    public GameObject[] explosionEffects;

    private void Update()
    {
        if (!gameOver)
        {
            distance += playerMoveSpeed * Time.deltaTime;
        }
    }

    public void TakeDamage(float amount)
    {
        if (boostState || puffState || motherMaggotSummonState)
        {
            return;
        }
        playerHealth -= amount;
        if (playerHealth <= 0f)
        {
            gameOver = true;
            if (distance > DataManager.Instance.farthestDistance)
            {
                DataManager.Instance.farthestDistance = distance;
            }
        }
    }

    public void ActiveBleedEffect(Vector3 position)
    {
        ShowEffect(bleedEffect, position);
    }

    public void ActiveExplosionEffect(Vector3 position, int index)
    {
        // Index 0 or 1, as Scene0 fills the array; any other value is out of range.
        ShowEffect(explosionEffects[index], position);
    }

    private void ShowEffect(GameObject effect, Vector3 position)
    {
        Destroy(Instantiate(effect, position, Quaternion.identity), 1f);
    }
}
