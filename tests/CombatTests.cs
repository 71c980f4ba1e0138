/*
 * Spawns enemies, hazards, rockets and tanks from the prefabs Scene0 builds and steps the engine
 * in fixed slices, checking their stats, paths and timing, the damage they deal to the
 * GameManager's playerHealth, and the states and game over that stop it. Each test relies on the
 * base class having just loaded a fresh scene, so gameManager, health and the captured log start
 * anew. Positions are checked against world time summed from the Engine.Run calls. Removed objects
 * are detected by their comparing equal to null once destroyed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : SceneTest
{
    [Fact]
    public void Enemy_spawn_scales_damage_holds_armed_armored_or_giant_ones_runs_the_rest_and_ends_at_15_seconds()
    {
        // These are set before the first frame, after which damage and hp are checked; the
        // expected 20.6 belongs to distance 100 with gate level 2.
        gameManager.distance = 100f;
        DataManager.Instance.gateLevel = 2;
        Enemy armed = Spawn<Enemy>(Scene0.armedEnemy, 5f, 0f);
        Enemy runner = Spawn<Enemy>(Scene0.unarmedEnemy, 5f, -1f);
        Enemy giant = Spawn<Enemy>(Scene0.Enemy("Giant", 0, false), 5f, -2f);
        // isGiant is set on the spawned copy before any frame runs, while isRider goes on the
        // prefab before Instantiate, so the clone carries it from the start.
        giant.isGiant = true;
        GameObject riderPrefab = Scene0.Enemy("Rider", 1, false);
        riderPrefab.GetComponent<Enemy>().isRider = true;
        Enemy rider = Spawn<Enemy>(riderPrefab, 5f, 1f);
        Engine.Run(0.02f);
        Assert.Equal(20.6f, armed.damage, 3);
        Assert.Equal(2, armed.hp);
        Assert.Equal(0f, armed.moveSpeed);
        Assert.Equal(0f, giant.moveSpeed);
        Assert.InRange(rider.moveSpeed, -1.2f, -0.8f);
        Assert.Equal(1.5f, runner.moveSpeed);
        Assert.Equal("Runaway", runner.GetComponentInChildren<Animator>().trigger);
        Engine.Run(5f);
        // 5.02 s have passed (0.02 + 5): the armed enemy, whose moveSpeed is 0, must be 3 units a
        // second further left, x = 5 − 15.06 = −10.06, and the runner 1.5 a second, x = −2.53.
        Assert.Equal(5f - 3f * 5.02f, armed.transform.position.x, 2);
        Assert.Equal(5f - 1.5f * 5.02f, runner.transform.position.x, 2);
        Assert.InRange(runner.transform.position.y, -3f, 1f);
        Engine.Run(10f);
        // At 15.02 s all four compare equal to null, which the engine's == gives for destroyed
        // objects.
        Assert.True(armed == null && runner == null && giant == null && rider == null);
    }

    [Fact]
    public void Enemy_fire_hits_the_player_for_its_damage_and_stops_at_game_over()
    {
        Spawn<Enemy>(Scene0.armedEnemy, 4f, -1f);
        RunUntil(() => gameManager.playerHealth < 100f);
        // One pistol shot took 10 from 100; after gameOver the sound count stays at 1 for five
        // more seconds, so no further shot was fired.
        Assert.Equal(90f, gameManager.playerHealth);
        Assert.Equal(1, Count("sound: Pistol"));
        gameManager.gameOver = true;
        Engine.Run(5f);
        Assert.Equal(1, Count("sound: Pistol"));
    }

    [Fact]
    public void Laser_and_three_way_shots_fly_with_their_own_sounds()
    {
        Spawn<Enemy>(Scene0.armedEnemy, 8f, 0f).projectileNum = 1;
        Spawn<Enemy>(Scene0.armedEnemy, 8f, -2f).projectileNum = 2;
        Engine.Run(1.6f);
        Assert.Equal(1, Count("sound: Launcher"));
        Projectile[] shots = UnityEngine.Object.FindObjectsOfType<Projectile>();
        Assert.Single(shots, s => s.guided && s.gameObject.name == "Laser(Clone)");
        // The three-way shots are told apart by the y of their rotated right vector, the sine of
        // their z angle: ±0.34 is about ±20 degrees.
        Assert.Equal(new[] { -0.34f, 0f, 0.34f }, shots.Where(s => !s.guided).Select(s => (float)Math.Round((s.transform.rotation * Vector3.right).y, 2)).OrderBy(y => y));
    }

    [Fact]
    public void Hit_knocks_an_armored_enemy_back_then_turns_it_into_meat_that_ends_at_the_end_line()
    {
        Enemy enemy = Spawn<Enemy>(Scene0.armedEnemy, 0f, 0f);
        Transform player = GameObject.Find("Player").transform;
        Engine.Run(0.02f);
        enemy.ExcuteDamagedAndKnockback(6f, player, false);
        Assert.NotNull(GameObject.Find("Bleed(Clone)"));
        Assert.Equal(1, Count("sound: EnemyAttacked"));
        Assert.Equal(Color.red, enemy.body.GetComponent<SpriteRenderer>().color);
        // Three hits of 6 leave hp 1 and the first armour piece inactive; the body flashed red and
        // is white again 0.6 s later.
        enemy.ExcuteDamagedAndKnockback(6f, player, false);
        enemy.ExcuteDamagedAndKnockback(6f, player, false);
        Assert.Equal(1, enemy.hp);
        Assert.False(enemy.armor[0].activeSelf);
        Engine.Run(0.6f);
        Assert.Equal(Color.white, enemy.body.GetComponent<SpriteRenderer>().color);
        // Bound: −0.06 (the first 0.02 s at 3 a second) minus 1.8 (0.6 s more) plus 1 gives −0.86,
        // so the enemy must stand more than a unit right of where 3 units a second leftward would
        // put it, and y > 0.4 shows it was pushed up from 0.
        Assert.True(enemy.transform.position.x > -0.06f - 3f * 0.6f + 1f);
        Assert.True(enemy.transform.position.y > 0.4f);
        enemy.ExcuteDamagedAndKnockback(6f, player, false);
        Meat[] meat = UnityEngine.Object.FindObjectsOfType<Meat>();
        Assert.True(enemy == null);
        // The fourth hit destroys the enemy and leaves two Meat objects, each carrying 6.7
        // experience; five seconds later both are inactive.
        Assert.Equal(2, meat.Length);
        Assert.All(meat, m => Assert.Equal(6.7f, m.increaseExpAmount, 3));
        Engine.Run(5f);
        Assert.All(meat, m => Assert.False(m.gameObject.activeSelf));
    }

    [Fact]
    public void Hazard_outruns_the_world_bounces_in_the_band_hits_the_player_once_and_ends_at_the_end_line()
    {
        Hazard hit = Spawn<Hazard>(Scene0.hazard, 10f, -1f);
        Hazard miss = Spawn<Hazard>(Scene0.hazard, 10f, 1f);
        Hazard bounce = Spawn<Hazard>(Scene0.hazard, 30f, 0f);
        hit.upDownMovement = miss.upDownMovement = false;
        bounce.upDownSpeed = 4f;
        float low = 0f, high = 0f;
        // 150 frames of 0.02 s make 3 s, over which the bouncer's lowest and highest y are sampled
        // each frame; the band checked is −3 to 1.
        for (int i = 0; i < 150; i++)
        {
            Engine.Run(0.02f);
            low = Math.Min(low, bounce.transform.position.y);
            high = Math.Max(high, bounce.transform.position.y);
        }
        Assert.InRange(low, -3.1f, -2.9f);
        Assert.InRange(high, 0.9f, 1.1f);
        // Over 3 s the missed hazard must cover more than 12 units, beyond 10 − 9 − 3 = −2, so
        // faster than 3 units a second.
        Assert.True(miss.transform.position.x < 10f - 3f * 3f - 3f);
        Engine.Run(2f);
        // Only the hazard at y −1 hits, and only once, for 5; both straight hazards are destroyed
        // by then.
        Assert.Equal(95f, gameManager.playerHealth);
        Assert.True(hit == null && miss == null);
    }

    [Fact]
    public void Rocket_waits_at_its_mark_shakes_in_place_then_dashes_into_the_player()
    {
        Rocket rocket = Spawn<Rocket>(Scene0.rocket, 8f, -1f);
        Engine.Run(2f);
        // Spawned at x 8, the rocket stands near x 5 after 2 s without its start sound, then
        // dashes between 3.5 and 4.2 s of game time for 30 damage.
        Assert.InRange(rocket.transform.position.x, 4.6f, 5.4f);
        Assert.Equal(0, Count("sound: RocketStart"));
        RunUntil(() => gameManager.playerHealth < 100f);
        Assert.InRange(Time.time, 3.5f, 4.2f);
        Assert.Equal(1, Count("sound: RocketStart"));
        Assert.Equal(70f, gameManager.playerHealth);
        Assert.NotNull(GameObject.Find("RocketExplosion(Clone)"));
    }

    [Fact]
    public void Tank_fires_at_once_and_every_delay_until_game_over_and_explodes_on_contact()
    {
        Tank tank = Spawn<Tank>(Scene0.tank, 14f, -1.3f);
        Engine.Run(0.02f);
        // The first frame already launches one missile, which within a second hits for 10; 2.1 s
        // later exactly one missile exists again.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<TankMissile>());
        Engine.Run(1f);
        Assert.Equal(90f, gameManager.playerHealth);
        Assert.NotNull(GameObject.Find("RocketExplosion(Clone)"));
        Engine.Run(2.1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<TankMissile>());
        // Set at x −5.5, the tank touches the player and explodes within a frame, taking 50 more,
        // from 90 to 40.
        tank.transform.position = new Vector3(-5.5f, -1.3f, 0f);
        Engine.Run(0.02f);
        Assert.NotNull(GameObject.Find("TankExplosion(Clone)"));
        Assert.Equal(40f, gameManager.playerHealth);
        // Health 0 ends the run; six seconds without any missile show the tank stopped firing.
        gameManager.TakeDamage(100f);
        Engine.Run(6f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TankMissile>());
    }

    [Fact]
    public void Protective_states_block_damage_and_the_rockets_warning_and_zero_health_ends_the_run()
    {
        gameManager.boostState = true;
        Rocket rocket = Spawn<Rocket>(Scene0.rocket, 8f, -1f);
        Engine.Run(2f);
        // While boostState holds, the rocket flies past x −6 in 2 s with no start sound and no
        // explosion.
        Assert.True(rocket.transform.position.x < -6f);
        Assert.Equal(0, Count("sound: RocketStart"));
        Assert.Null(GameObject.Find("RocketExplosion(Clone)"));
        gameManager.boostState = false;
        gameManager.puffState = true;
        gameManager.TakeDamage(50f);
        gameManager.puffState = false;
        gameManager.motherMaggotSummonState = true;
        gameManager.TakeDamage(50f);
        // puffState and motherMaggotSummonState each absorb a hit of 50, so health is still 100.
        Assert.Equal(100f, gameManager.playerHealth);
        gameManager.motherMaggotSummonState = false;
        gameManager.TakeDamage(100f);
        Assert.True(gameManager.gameOver);
        // Game over copies distance into farthestDistance, and a second later they still match, so
        // distance stopped growing.
        Assert.Equal(gameManager.distance, DataManager.Instance.farthestDistance);
        Engine.Run(1f);
        Assert.Equal(DataManager.Instance.farthestDistance, gameManager.distance);
    }
}
