using System.Collections;
using UnityEngine;

// A piece of a beaten enemy, handed out by ObjectPooler; back to the pool at the end line.
public class Meat : Edible
{
    public float spiltSpeed = 3f;
    public float spiltTime = 0.5f;

    public void StartCorSpiltMeat()
    {
        StartCoroutine(SpiltMeat());
    }

    // Scatters the piece in a random direction from where it was put, slowing to a stop inside
    // the lane band.
    private IEnumerator SpiltMeat()
    {
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Vector3 dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f).normalized;
        float timer = 0f;
        while (timer < spiltTime)
        {
            transform.Translate(dir * spiltSpeed * (1f - timer / spiltTime) * Time.deltaTime);
            transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, gameManager.minY, gameManager.maxY), transform.position.z);
            timer += Time.deltaTime;
            yield return null;
        }
        ChangeSortLayerOrder();
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("EndLine"))
        {
            gameObject.SetActive(false);
        }
    }
}
