// The example: the host's part. It builds scene 0 as its asset would hold it, steps the Unity
// stand-in's frames and prints what happens; for the player's bullets and buttons it calls what they call.
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds scene 0 in code. Build makes the managers, the player, the end line and the prefab
/// templates, and keeps the templates in the static fields. Spawn copies those templates into the
/// scene, so Build must run before Spawn.
/// </summary>
public static class Scene0
{
    // The scene's prefabs, made anew by each Build.
    public static GameObject armedEnemy, unarmedEnemy, hazard, rocket, tank;

    // A root stays inactive until activated or made a prefab, so that Awake finds its fields set.
    public static GameObject New(string name, float x, float y, GameObject parent = null, float radius = 0f, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        // Only a root is switched off; a child follows its parent's active state through
        // activeInHierarchy.
        if (parent == null) go.SetActive(false); else go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.AddComponent<SpriteRenderer>();
        // A radius of 0, the default, adds no collider, so the object never takes part in trigger
        // contacts; the body, shadow, armor and shoot points are such objects.
        if (radius > 0f) go.AddComponent<Collider2D>().radius = radius;
        return go;
    }

    static T Manager<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    public static void Build()
    {
        // DataManager comes before SaveAndLoad because SaveAndLoad's Awake writes a readable local
        // save into DataManager.Instance, which must already exist.
        Manager<DataManager>("DataManager");
        Manager<SaveAndLoad>("SaveAndLoad");
        GameManager gameManager = Manager<GameManager>("GameManager");
        gameManager.bleedEffect = Engine.Prefab(New("Bleed", 0f, 0f));
        // The order fixes the index passed to ActiveExplosionEffect: 0 gives TankExplosion and 1
        // gives RocketExplosion.
        gameManager.explosionEffects = new[] { Engine.Prefab(New("TankExplosion", 0f, 0f)), Engine.Prefab(New("RocketExplosion", 0f, 0f)) };
        SoundManager sound = Manager<SoundManager>("SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.enemyAttackedClip = new AudioClip { name = "EnemyAttacked" };
        sound.pistolClip = new AudioClip { name = "Pistol" };
        sound.launcherClip = new AudioClip { name = "Launcher" };
        sound.rocketStartClip = new AudioClip { name = "RocketStart" };
        // The Player tag lets Projectile's trigger check and GameObject.Find find it; it is
        // activated here because New leaves a root inactive.
        New("Player", -6f, -1f, null, 0.6f, "Player").SetActive(true);
        // A circle of radius 3 around (-11, -1) reaches from y -4 to 2, across the whole lane band
        // from minY -3 to maxY 1, so Meat and projectiles moving left through the band meet it and
        // are deactivated.
        New("EndLine", -11f, -1f, null, 3f, "EndLine").SetActive(true);
        ObjectPooler pooler = Manager<ObjectPooler>("ObjectPooler");
        pooler.smallMeat = Prefab<Meat>("SmallMeat", 0.3f);
        pooler.bigMeat = Prefab<Meat>("BigMeat", 0.4f);
        pooler.projectile0 = Prefab<Projectile>("Missile", 0.2f);
        pooler.projectile1 = Prefab<Projectile>("Laser", 0.2f);
        Manager<GPGSManager>("GPGSManager");

        armedEnemy = Enemy("ArmedEnemy", 1, true);
        unarmedEnemy = Enemy("UnarmedEnemy", 0, false);
        hazard = Prefab<Hazard>("Hazard", 0.5f);
        hazard.GetComponent<Hazard>().upDownMovement = true;
        rocket = Prefab<Rocket>("Rocket", 0.5f);
        // Built by hand rather than through Prefab<T> so the Tank's speed, child shoot point and
        // missile template are set while the root is still inactive, before Engine.Prefab takes it
        // out of the scene.
        GameObject tankObject = New("Tank", 0f, 0f, null, 0.8f);
        Tank tankScript = tankObject.AddComponent<Tank>();
        tankScript.moveSpeed = 1f;
        // A child placed 1 left of and 0.3 above the tank's origin, so it moves with the tank.
        tankScript.shootPos = New("ShootPos", -1f, 0.3f, tankObject).transform;
        tankScript.missile = Prefab<TankMissile>("TankMissile", 0.3f);
        tank = Engine.Prefab(tankObject);
    }

    static GameObject Prefab<T>(string name, float radius) where T : Component, new()
    {
        GameObject go = New(name, 0f, 0f, null, radius);
        go.AddComponent<T>();
        return Engine.Prefab(go);
    }

    // An enemy with a body, a shadow, armor pieces and one shoot point, a weapon if armed.
    public static GameObject Enemy(string name, int armor, bool armed)
    {
        GameObject go = New(name, 0f, 0f, null, 0.5f);
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.moveSpeed = 1.5f;
        enemy.leftSpeed = 1f;
        enemy.increaseExpAmount = 10f;
        enemy.recoverHealthAmount = 5f;
        enemy.body = New("Body", 0f, 0f, go);
        enemy.body.AddComponent<Animator>();
        enemy.bodySpriteRenderer = enemy.body.GetComponent<SpriteRenderer>();
        enemy.body_idle = new Sprite { name = "idle" };
        enemy.body_runaway = new Sprite { name = "runaway" };
        enemy.body_damaged = new Sprite { name = "damaged" };
        enemy.shadow = New("Shadow", 0f, -0.5f, go);
        // One child per armor point: 1 for ArmedEnemy and none for UnarmedEnemy, which gets an
        // empty array.
        enemy.armor = new GameObject[armor];
        for (int i = 0; i < armor; i++)
        {
            enemy.armor[i] = New("Armor" + i, 0f, 0.1f * i, go);
        }
        // An unarmed enemy gets an empty array, not null.
        enemy.weapon = armed ? new[] { New("Gun", -0.4f, 0f, go) } : new GameObject[0];
        enemy.shootPos = new[] { New("ShootPos", -0.6f, 0f, go).transform };
        return Engine.Prefab(go);
    }

    // One armed enemy with armor, one unarmed enemy, a hazard, a rocket and a tank.
    public static GameObject[] Spawn()
    {
        // Main relies on this order: index 0 is the armed enemy and index 1 the unarmed one.
        return new[]
        {
            GameObject.Instantiate(armedEnemy, new Vector3(6f, 0f, 0f), Quaternion.identity),
            GameObject.Instantiate(unarmedEnemy, new Vector3(7f, -2f, 0f), Quaternion.identity),
            GameObject.Instantiate(hazard, new Vector3(12f, -1f, 0f), Quaternion.identity),
            GameObject.Instantiate(rocket, new Vector3(9f, -1f, 0f), Quaternion.identity),
            GameObject.Instantiate(tank, new Vector3(10f, -1.3f, 0f), Quaternion.identity),
        };
    }
}

public static class Program
{
    static GameObject[] spawned;

    public static void Main()
    {
        // The builder runs inside LoadScene, after the roots not kept across loads are destroyed,
        // so spawned and the managers exist once LoadScene returns.
        Engine.scenes[0] = () => { Scene0.Build(); spawned = Scene0.Spawn(); };
        SceneManager.LoadScene(0);
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Transform player = GameObject.Find("Player").transform;
        // 0.02 s at the default frame time of 0.02 s is one frame. In it every active component
        // gets Start and then Update, so distance is already 3 × 0.02 = 0.06.
        Engine.Run(0.02f);
        Debug.Log("signed in: " + GPGSManager.Instance.isLogin + ", play time " + DataManager.Instance.sumOfPlayTime + " s, farthest " + DataManager.Instance.farthestDistance);
        // Twelve steps of one second, each 50 frames of 0.02 s; a step's shots land before its
        // frames run.
        for (int second = 1; second <= 12; second++)
        {
            // Second 2 hits the unarmed enemy once, and seconds 3 and 4 hit the armed one twice,
            // at 4 damage a hit.
            if (second == 2) Shoot(spawned[1], player);
            if (second == 3 || second == 4) Shoot(spawned[0], player);
            Engine.Run(1f);
            // Distance grows by 3 a second until game over: 0.06 + 3 = 3.06, which prints as 3.1
            // at t=1.
            string line = "t=" + second + "s distance " + gameManager.distance.ToString("0.0") + " health " + gameManager.playerHealth.ToString("0.0") + (gameManager.gameOver ? " GAME OVER" : "");
            foreach (GameObject go in spawned)
            {
                line += " | " + go.name.Replace("(Clone)", "") + (go == null ? " gone" : " " + go.transform.position);
            }
            Debug.Log(line);
        }
        Debug.Log("buttons: save to cloud, post to leaderboard, load from cloud");
        GPGSManager.Instance.SaveCloud();
        GPGSManager.Instance.PostRankScoreToLeaderBoard();
        // The platform keeps (board, score) pairs only for reports made while signed in.
        Debug.Log("scores reported: " + string.Join(", ", PlayGamesPlatform.Instance.scores));
        GPGSManager.Instance.LoadCloud();
        Engine.Run(5f);
        // save.txt is written there only by SaveAndLoad.ExitGame, which Main does not call.
        Debug.Log("local save in " + Application.persistentDataPath);
    }

    // What the player's bullet calls on the enemy it hits.
    static void Shoot(GameObject enemy, Transform player)
    {
        // An enemy destroyed in an earlier step compares equal to null here and takes no hit.
        if (enemy == null) return;
        Debug.Log("player's bullet hits " + enemy.name);
        enemy.GetComponent<Enemy>().ExcuteDamagedAndKnockback(4f, player, false);
    }
}
