/*
 * A damaging obstacle that scrolls left at the player's speed plus its own randomized speed,
 * optionally bouncing between the play band's bounds. Its draw order follows its y position from
 * cached base orders. Touching the player deals distance-scaled damage and removes it, and
 * reaching the end line also removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Hazard : MonoBehaviour {
    [HideInInspector]
    public int[] originalSortLayer;
    [HideInInspector]
    public SpriteRenderer[] spriteRenderers;

    public bool upDownMovement;
    public float leftMoveSpeed = 2f;
    public float damage = 5f;
    public float upDownSpeed = 5f;

    private GameManager gameManager;
    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    // Use this for initialization
    void Start ()
    {
        InitSortLayerOrder();
        SetAbilityByDistance();

        leftMoveSpeed = Random.Range(leftMoveSpeed * 0.8f, leftMoveSpeed * 1.2f);
        if (upDownMovement)
        {
            StartCoroutine(MoveUpDown());
        }
    }

    public void InitSortLayerOrder()
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        originalSortLayer = new int[spriteRenderers.Length];
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            originalSortLayer[i] = spriteRenderers[i].sortingOrder;
            // The cast truncates toward zero. Example: if y times the ratio were -25.7, a base
            // order of 3 would become -22.
            spriteRenderers[i].sortingOrder = (int)(transform.position.y * Edible.sortLayerRatio) + originalSortLayer[i];
        }
    }

    public void ChangeSortLayerOrder()
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingOrder = (int)(transform.position.y * Edible.sortLayerRatio) + originalSortLayer[i];
        }
    }

    // increase damage amount by distance
    private void SetAbilityByDistance()
    {
        // Uses the same distance and gate-level formula as the enemy classes; with zero distance,
        // the damage stays at its authored value.
        damage = damage * (1f + gameManager.distance * gameManager.enemyDamageRate) + DataManager.Instance.gateLevel * gameManager.distance * gameManager.enemyDamageRate * 0.3f;
    }

    private void Update()
    {
        // Speeds add, so a player speed of 5 and a leftMoveSpeed of 2 move the hazard 7 units per
        // second.
        transform.Translate(Vector2.left * (GameManager.playerMoveSpeed + leftMoveSpeed) * Time.deltaTime);
    }

    private IEnumerator MoveUpDown()
    {
        bool upDir;
        if (0.5f > Random.Range(0f, 1f))
        {
            upDir = true;
        }
        else
        {
            upDir = false;
        }

        while (true)
        {
            if (upDir)
            {
                // Moves until it passes a bound without clamping, so it can overshoot by up to one
                // frame's step before turning around.
                while (gameManager.maxY > transform.position.y)
                {
                    transform.Translate(Vector3.up * Time.deltaTime * upDownSpeed);
                    ChangeSortLayerOrder();
                    yield return null;
                }
            }
            else
            {
                while (gameManager.minY < transform.position.y)
                {
                    transform.Translate(Vector3.down * Time.deltaTime * upDownSpeed);
                    ChangeSortLayerOrder();
                    yield return null;
                }
            }


            ChangeSortLayerOrder();
            upDir = !upDir;
        }
            
    }
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("EndLine"))
        {
            Destroy(gameObject);
        }

        // This check does not depend on the EndLine check above; both tags are tested on every
        // trigger.
        if (coll.CompareTag("Player"))
        {
            gameManager.TakeDamage(damage);
            Destroy(gameObject);
        }
    }
}
