/*
 * A distance-scaled enemy that either holds its ground and shoots or runs away while drifting up
 * and down. At Start it randomizes its speed, scales its damage, derives its weapon flag and hp
 * from the weapon and armor arrays, and then lets SetDirection pick its behavior from those
 * values. Hits come in through ExcuteDamagedAndKnockback. While hp is above 1, a hit strips one
 * armor piece, knocks the enemy back and re-runs SetDirection. At hp 1 or less, a hit turns the
 * enemy into pooled meat pieces and destroys it. Any enemy that survives is destroyed 15 seconds
 * after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Edible
{
    /// <summary>
    /// Chooses the pattern in Shoot: 0 fires one guided shot, 1 fires one guided shot from the
    /// second pool and 2 fires an unguided three-way spread; any other value ends Shoot after its
    /// first delay without firing.
    /// </summary>
    public int projectileNum;
    /// <summary>
    /// Set by SetAbility from whether the weapon array has entries, then read by Start and
    /// SetDirection.
    /// </summary>
    private bool equippedWeapon;
    /// <summary>
    /// Raised for the length of a knockback; the Shoot loops test it only before each shot.
    /// </summary>
    private bool cantShoot;
    [HideInInspector]
    public bool isEatten;
    /// <summary>
    /// Blocks a second knockback while one is running, unless the caller passes canContinousAttack.
    /// </summary>
    private bool isAttacked;
    public bool reflectionDamagable;
    public bool smallMeat;
    public bool isGiant;
    public bool isRider;
    public float leftSpeed;

    public GameObject[] armor;
    public GameObject[] weapon;
    public Transform[] shootPos;

    [Header("STATE")]
    public float damage = 10f;
    public float projectileShootDelay = 3f;
    public float reflectionDamage = 10f;
    public int meatNumber = 2;
    /// <summary>
    /// Starting value; SetAbility adds one per armor entry, and a hit at hp 1 or less turns the
    /// enemy into meat instead of knocking it back.
    /// </summary>
    public int hp = 1;

    /// <summary>
    /// Stored in Awake before Start randomizes moveSpeed, so a running-away enemy moves at the
    /// unrandomized speed.
    /// </summary>
    private float originalSpeed;
    private GameManager gameManager;

    [HideInInspector]
    public bool eattenInstantly;
    public SpriteRenderer bodySpriteRenderer;
    public Sprite body_idle;
    public Sprite body_runaway;
    public Sprite body_damaged;
    private Animator animator;
    public GameObject body;
    private SpriteRenderer bodySpriteR;
    public GameObject shadow;
    public Sprite[] meatSprites;
    protected override void Awake()
    {
        base.Awake();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        animator = GetComponentInChildren<Animator>();
        if (isRider)
        {
            shadow.transform.localPosition = new Vector3(-0.12f, -0.84f, 0f);
        }
        // Captured after base.Awake, so it holds whatever moveSpeed base.Awake left.
        originalSpeed = moveSpeed;
        bodySpriteR = body.GetComponent<SpriteRenderer>();
    }
    protected override void Start()
    {
        // set movement speed 
        base.Start();
        // For example, a moveSpeed of 5 becomes a value between 4 and 6.
        moveSpeed = Random.Range(moveSpeed * 0.8f, moveSpeed * 1.2f);

        // set ability
        SetAbilityByDistance();
        // SetAbility must run before SetDirection and the shooting check, because both read
        // equippedWeapon and the hp it raises.
        SetAbility();

        // animation or movement
        SetDirection();
        if (equippedWeapon)
        {
            // Starts one independent shooting coroutine per shoot point, each with its own random
            // start delay.
            for(int n = 0; n < shootPos.Length; n++)
            {
                StartCoroutine(Shoot(n));
            }
        }

        Destroy(gameObject, 15f);
    }


    // increase damage amount by distance
    private void SetAbilityByDistance()
    {
        // Example: damage 10, distance 100, enemyDamageRate 0.01 and gateLevel 2 give 10 * (1 + 1)
        // + 2 * 100 * 0.01 * 0.3 = 20.6.
        damage = damage * (1f + gameManager.distance * gameManager.enemyDamageRate) + DataManager.Instance.gateLevel * gameManager.distance * gameManager.enemyDamageRate * 0.3f;
        if (reflectionDamagable) {
            reflectionDamage = reflectionDamage * (1f + gameManager.distance * gameManager.enemyDamageRate) + DataManager.Instance.gateLevel * gameManager.distance * gameManager.enemyDamageRate * 0.3f;
        }
    }

    // when eatten or attacked, be different meat..
    public void ChangeMeat()
    {
        // Makes meatNumber pieces; a meatNumber of 0 spawns nothing and only destroys the enemy.
        GameObject[] meat = new GameObject[meatNumber];
        if (smallMeat)
        {
            for (int i = 0; i < meat.Length; i++)
            {
                meat[i] = ObjectPooler.current.GetPooledSmallMeat();
                meat[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < meat.Length; i++)
            {
                meat[i] = ObjectPooler.current.GetPooledBigMeat();
                meat[i].SetActive(true);
            }
        }

        for (int i = 0; i < meat.Length; i++)
        {
            // Each piece gets 67% of the enemy's values, so two pieces from 30 exp carry 20.1
            // each, 40.2 in total.
            meat[i].GetComponent<Edible>().increaseExpAmount = increaseExpAmount * 0.67f;
            meat[i].GetComponent<Edible>().recoverHealthAmount = recoverHealthAmount * 0.67f;
            meat[i].transform.position = transform.position;
            meat[i].transform.rotation = Quaternion.identity;
            meat[i].SetActive(true);
            meat[i].GetComponent<Meat>().StartCorSpiltMeat();
        }
        
        // The meat is positioned and started before this point, because the pieces are placed at
        // this transform's position.
        Destroy(gameObject);
    }

    // decide based on enemy's hp
    private void SetAbility() 
    {
        if (weapon.Length <= 0)
        {
            equippedWeapon = false;
        }
        else
        {
   
            equippedWeapon = true;
        }

        // Each armor entry adds one hit of survival: with hp 1 and two armor pieces, hp becomes 3,
        // so two hits strip the armor and the third turns the enemy into meat.
        for (int i = 0; i < armor.Length; i++)
        {
            hp++;
        }
    }

    // decide move direction
    // if enemy has weapon, hold on the left, and shoot bullet
    // else if enemy has not weapon, run away to the left
    private void SetDirection()
    {
        // Armed, armored or giant enemies hold position; all others take the runaway branch.
        if (equippedWeapon || hp > 1 || isGiant)
        {
            animator.speed = 1f;
            bodySpriteRenderer.sprite = body_idle;
            if (isRider)
            {
                // A rider with armor still moves at a negated speed within 20% of leftSpeed; once
                // its armor is gone, it stops like the other holders.
                if(hp> 1)
                {
                    moveSpeed = -(Random.Range(leftSpeed * 0.8f, leftSpeed * 1.2f));
                }
                else
                {
                    moveSpeed = 0f;
                }
               
            }
            else
            {
                moveSpeed = 0f;
            }
            
        }
        else
        {
            bodySpriteRenderer.sprite = body_runaway;
            moveSpeed = originalSpeed;
            animator.enabled = true;
            animator.SetTrigger("Runaway");

            // Ties animation playback rate to movement speed, so a faster runner animates faster.
            animator.speed = Mathf.Abs(moveSpeed);
            // Runs for the object's lifetime; it is never stopped explicitly.
            StartCoroutine(MoveUpDown());
        }
    }
    private IEnumerator MoveUpDown()
    {
        while (true)
        {
            // The speed and direction are drawn again for every leg of the movement.
            float upDownSpeed = Random.Range(0.15f, 0.25f);
            Vector3 dir;

            // random U or D
            if (Random.Range(0f, 1f) > 0.5f)
            {
                dir = Vector3.up;
            }
            else
            {
                dir = Vector3.down;
            }

            // U or D what for a few seconds
            float timer = 0f;
            // The bound is drawn anew on each check, so a leg lasts somewhere between about 1.2
            // and 1.6 seconds.
            while (timer < Random.Range(1.2f,1.6f))
            {
                transform.Translate(dir * upDownSpeed * Time.deltaTime);
                    
                // move in range
                if (transform.position.y > gameManager.maxY || transform.position.y < gameManager.minY)
                {
                    // Clamps only y to the play band from GameManager; x and z are kept.
                    transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, gameManager.minY, gameManager.maxY), transform.position.z);
                }

                timer = timer + Time.deltaTime;
                yield return null;
            }
            // Called once per leg, after the vertical move and before the pause.
            ChangeSortLayerOrder();
            yield return new WaitForSeconds(Random.Range(0.6f, 1f));
        }
    }

    // attacked by bullet, knock back
    public void ExcuteDamagedAndKnockback(float knockbackAmount,Transform attackingTransform, bool canContinousAttack)
    {
        gameManager.ActiveBleedEffect(transform.position);
        SoundManager.Instance.EnemyAttackedSound();
        StartCoroutine(DamagedAndKnockback(knockbackAmount, attackingTransform, canContinousAttack));
    }

    private IEnumerator DamagedAndKnockback(float knockbackAmount, Transform attackingTransform, bool canContinousAttack)
    {
        // When canContinousAttack is true, this runs even while another knockback coroutine is
        // still active, and the two interleave.
        if (!isAttacked || canContinousAttack)
        {
            isAttacked = true;
            if (hp > 1)
            {
                StartCoroutine(DamagedColorAnimation());
                cantShoot = true;
               
                // decrease armor
                for (int i = 0; i < armor.Length; i++)
                {
                    if (armor[i].activeSelf)
                    {
                        armor[i].SetActive(false);
                        break;
                    }
                }
                hp--;
                // A rider that has lost its last armor switches to the idle animation and moves
                // its shadow.
                if(isRider && hp <= 1)
                {
                    shadow.transform.localPosition = new Vector3(-0.03f, -0.51f, 0f);
                    animator.SetTrigger("Idle");
                }
                bodySpriteRenderer.sprite = body_damaged;
                // Starts at knockbackAmount and falls by twice that per second. For example, 4
                // drops to about 0 after the 0.5-second loop.
                moveSpeed = knockbackAmount;
                animator.speed = 0;

                // knockback
                float movementY = (transform.position - attackingTransform.position).y;

                float timer = 0f;
                while (timer <= 0.5f)
                {
                    transform.Translate(Vector3.up * movementY * Time.deltaTime);

                    // move in range
                    if (transform.position.y > gameManager.maxY || transform.position.y < gameManager.minY)
                    {
                        transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, gameManager.minY, gameManager.maxY), transform.position.z);
                    }

                    moveSpeed -= knockbackAmount * Time.deltaTime * 2f;
                    timer += Time.deltaTime;
                    yield return null;
                }
               
                ChangeSortLayerOrder();
                animator.speed = Mathf.Abs(moveSpeed);
                // Restores the hold-or-run behavior for the reduced hp, which overwrites the
                // knockback speed and animator speed.
                SetDirection();
                cantShoot = false;
            }
            else
            {
                // ChangeMeat destroys the object, so the rest of this path runs on an object that
                // is about to be destroyed.
                ChangeMeat();
            } 
            isAttacked = false;
        }
    }


    private IEnumerator DamagedColorAnimation()
    {
        float lerpVal = 0f;
        // The lerp rises by 5 per second, so the fade from red back to white takes about 0.2
        // seconds.
        while(lerpVal <= 1f)
        {
            bodySpriteR.color = Color.Lerp(Color.red, Color.white, lerpVal);
            lerpVal += Time.deltaTime * 5f;
            yield return null;
        }
        bodySpriteR.color = Color.white;
    }

    // shoot random enemy's bullet
    private IEnumerator Shoot(int shootPosNum)
    {
        // The first shot waits 30% to 50% of the delay, for example 0.9 to 1.5 seconds with the
        // default 3.
        yield return new WaitForSeconds(Random.Range(projectileShootDelay * 0.3f, projectileShootDelay * 0.5f));

        // projectile 0 - guided missile
        if (projectileNum == 0)
        {
            while (!gameManager.gameOver && !cantShoot)
            {       
                GameObject obj = ObjectPooler.current.GetPooledProjectile0();
                // An empty pool skips the shot, but the sound still plays.
                if (obj != null)
                {
                    obj.GetComponent<Projectile>().guided = true;
                    obj.transform.position = shootPos[shootPosNum].transform.position;
                    obj.transform.rotation = Quaternion.identity;
                    obj.GetComponent<Projectile>().damage = damage;
                    obj.SetActive(true);
                }
                SoundManager.Instance.PistolSound();
                // Later shots come every 60% to 140% of the delay, for example 1.8 to 4.2 seconds
                // with the default 3.
                yield return new WaitForSeconds(Random.Range(projectileShootDelay * 0.6f, projectileShootDelay * 1.4f));
            }
        }
        
        // projectile 1 - laser
        else if(projectileNum == 1)
        {
            while (!gameManager.gameOver && !cantShoot)
            {
                GameObject obj = ObjectPooler.current.GetPooledProjectile1();
                if (obj != null)
                {
                    obj.GetComponent<Projectile>().guided = true;
                    obj.transform.position = shootPos[shootPosNum].transform.position;
                    obj.transform.rotation = Quaternion.identity;
                    obj.GetComponent<Projectile>().damage = damage;
                    obj.SetActive(true);
                }
                SoundManager.Instance.LauncherSound();
                yield return new WaitForSeconds(Random.Range(projectileShootDelay * 0.6f, projectileShootDelay * 1.4f));
            }
        }

        // projectile 2 - 3way
        else if (projectileNum == 2)
        {
            while (!gameManager.gameOver && !cantShoot)
            {
                for(int i =0; i < 3; i++)
                {
                    GameObject obj = ObjectPooler.current.GetPooledProjectile0();
                    if (obj != null)
                    {
                        obj.GetComponent<Projectile>().guided = false;
                        obj.transform.position = shootPos[shootPosNum].transform.position;
                        // The three shots leave at 160, 180 and 200 degrees around z, a spread
                        // centered on 180.
                        obj.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,160f+(i*20f)));
                        obj.GetComponent<Projectile>().damage = damage;
                        obj.SetActive(true);
                    }
                }
                SoundManager.Instance.PistolSound();
                // The spread uses a fixed interval, not the randomized one.
                yield return new WaitForSeconds(projectileShootDelay);
            }
        }
    }
}
