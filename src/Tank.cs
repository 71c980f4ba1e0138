/*
 * A tank enemy with a speed randomized by 20% and distance-scaled damage values. From Start until
 * game over, it spawns a new missile prefab at shootPos every projectileShootDelay and hands the
 * missile its damage. Touching the player shows an explosion effect and deals explosion damage,
 * and reaching the end line destroys the tank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tank : Edible
{
    [Header("STATE")]
    public float damage = 10f;
    public float projectileShootDelay = 3f;
    public float explosionDamage = 50f;

    public Transform shootPos;

    private GameManager gameManager;

    public GameObject missile;
    protected override void Awake()
    {
        base.Awake();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    protected override void Start()
    {
        base.Start();
        moveSpeed = Random.Range(moveSpeed * 0.8f, moveSpeed * 1.2f);
        SetAbilityByDistance();
        // SetAbilityByDistance runs before Shoot starts, so even the first missile carries the
        // scaled damage.
        StartCoroutine(Shoot());
    }
    // increase damage amount by distance
    private void SetAbilityByDistance()
    {
        damage = damage * (1f + gameManager.distance * gameManager.enemyDamageRate)  + DataManager.Instance.gateLevel * gameManager.distance * gameManager.enemyDamageRate * 0.3f;
        explosionDamage = explosionDamage * (1f + gameManager.distance * gameManager.enemyDamageRate) + DataManager.Instance.gateLevel * gameManager.distance * gameManager.enemyDamageRate * 0.3f;
    }

    private IEnumerator Shoot()
    {    
        while (!gameManager.gameOver)
        {        
            // The first missile fires on Start without delay; these are new instances, not pooled
            // objects.
            GameObject cannon = Instantiate(missile, shootPos.transform.position, Quaternion.identity);
            cannon.GetComponent<TankMissile>().damage = damage;

            yield return new WaitForSeconds(projectileShootDelay);

        }
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            // Unlike Rocket and TankMissile, the tank shows its effect regardless of the player's
            // puff, boost or summon state.
            gameManager.ActiveExplosionEffect(gameObject.transform.position, 0);
            
            gameManager.TakeDamage(explosionDamage);
        }

        if (coll.CompareTag("EndLine"))
        {
            Destroy(gameObject);
        }

    }
}
