using UnityEngine;

// What the player can eat: it scrolls with the world at its own speed and keeps its sprites'
// sorting order by height, as Hazard does.
public class Edible : MonoBehaviour
{
    public static float sortLayerRatio = 10f;

    public float moveSpeed;
    public float increaseExpAmount;
    public float recoverHealthAmount;

    [HideInInspector]
    public int[] originalSortLayer;
    [HideInInspector]
    public SpriteRenderer[] spriteRenderers;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        InitSortLayerOrder();
    }

    private void Update()
    {
        // moveSpeed is relative to the world: 0 scrolls with it, playerMoveSpeed holds still on
        // screen, a negative speed closes in faster and a positive one falls behind.
        transform.Translate(Vector3.left * (GameManager.playerMoveSpeed - moveSpeed) * Time.deltaTime);
    }

    public void InitSortLayerOrder()
    {
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        originalSortLayer = new int[spriteRenderers.Length];
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            originalSortLayer[i] = spriteRenderers[i].sortingOrder;
            spriteRenderers[i].sortingOrder = (int)(transform.position.y * sortLayerRatio) + originalSortLayer[i];
        }
    }

    public void ChangeSortLayerOrder()
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sortingOrder = (int)(transform.position.y * sortLayerRatio) + originalSortLayer[i];
        }
    }
}
