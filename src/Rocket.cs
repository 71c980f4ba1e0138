/*
 * A rocket enemy that drifts in until it reaches waitXPos, then shakes in place for waitTime and
 * dashes. During boost state it skips the shake and dashes at once. Touching the player always
 * deals distance-scaled explosion damage, and the explosion effect is shown only outside the puff,
 * boost and summon states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket : Edible
{
    public float explosionDamage = 30f;

    public float waitXPos = 5f;
    public float waitTime = 2f;
    public float shakeSpeed = 30f;
    public float shakeAmount = 0.1f;
    public float dashSpeed = 10f;

    private GameManager gameManager;
    protected override void Awake()
    {
        base.Awake();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    protected override void Start()
    {
        base.Start();
        SetAbilityByDistance();
        StartCoroutine(WaitAndDash());
    }
    private IEnumerator WaitAndDash()
    {
        float timer = 0f;

        // wait until x position hit waitXPos
        while (transform.position.x > waitXPos)
        {
            yield return null;
        }

        if (!gameManager.boostState)
        {
            // wait for waitTime second and shake
            while (waitTime > timer)
            {
                // While paused, the timer does not advance and the rocket does not shake, so the
                // wait resumes where it left off.
                if (Time.timeScale != 0)
                {
                    moveSpeed = GameManager.playerMoveSpeed;
                    // The offset is not scaled by deltaTime, so each frame jumps by up to
                    // shakeAmount along a sine of time, which gives a jitter.
                    transform.Translate(Vector3.right * Mathf.Sin(Time.time * shakeSpeed) * shakeAmount);
                    timer = timer + Time.deltaTime;
                }
                yield return null;
            }
            SoundManager.Instance.RocketStartSound();
        }
        // dash
        moveSpeed = -dashSpeed;
    }
    // increase damage amount by distance
    private void SetAbilityByDistance()
    {
        explosionDamage = explosionDamage * (1f + gameManager.distance * gameManager.enemyDamageRate) + DataManager.Instance.gateLevel * gameManager.distance * gameManager.enemyDamageRate * 0.3f;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            if (!gameManager.puffState && !gameManager.boostState && !gameManager.motherMaggotSummonState)
            {
                gameManager.ActiveExplosionEffect(gameObject.transform.position, 1);
            }           
            gameManager.TakeDamage(explosionDamage);
        }
    }
}
