/*
 * Places enemies from Receiver.spawnList near a player hovering at (0, 4800) and checks how they
 * move, aim and fire, and how waves grow. Unlike the crate tests, Level here runs no frame. Place
 * parents each enemy under NPC, so wave tests can count NPC's children. Indices 0 to 5 are used as
 * distinct kinds, and each test picks them by number.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static Receiver R => Game.Get<Receiver>("Receiver");
    /// <summary>
    /// This reads the live value on each access, so every assertion sees the health at that moment.
    /// </summary>
    static float Health => Game.Get<HealthScript>("Player").health;

    // No waves; the player hovers at (0, 4800).
    static void Level()
    {
        Game.Start("Level01");
        Game.Get<Control>("Player").gravity = 0;
        R.SpawnEnemies = false;
    }

    // Under NPC, as the Receiver puts them.
    static GameObject Place(int kind, float x, float y)
    {
        var e = Object.Instantiate(R.spawnList[kind].prefab, new Vector3(x, y, 0), Quaternion.identity);
        e.transform.parent = Game.Find("NPC").transform;
        return e;
    }

    /// <summary>
    /// Distance is measured from the player's start point, not from where the player is now.
    /// </summary>
    static float Far(GameObject e) => Vector3.Distance(e.transform.position, new Vector3(0, 4800, 0));

    [Fact]
    public void WaveSpawnsAlternatelyAtTheSpotsAfterFourSeconds()
    {
        Game.Start("Level01");
        var npc = Game.Find("NPC").transform;
        // With waves on, nothing spawns for 200 frames. The loop then runs 1 frame and then 5
        // frames, expecting the first enemy at spawner child 0 and the second at child 1.
        Game.Run(200);
        Assert.Equal(0, npc.childCount);
        for (int i = 0; i < 2; i++)
        {
            Game.Run(i * 4 + 1);
            Assert.True(Vector3.Distance(Game.Find("Receiver/Spawner").transform.GetChild(i).position, npc.GetChild(i).position) < 1);
        }
        Game.Run(20);
        Assert.Equal(4, npc.childCount);
        Assert.Equal(4, R.EnemiesPerWave);
        Assert.Equal(1, R.wave);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void WaveGrowsUpToTheCapAndDrawsByChance()
    {
        Level();
        Game.Run(1);
        // While SpawnEnemies is false, NextWave leaves the wave at 0.
        R.SendMessage("NextWave");
        Assert.Equal(0, R.wave);
        R.SpawnEnemies = true;
        R.maxEnemiesPerWave = 3;
        // Only index 3 can be drawn. EnemiesPerWave still reaches 4, but maxEnemiesPerWave = 3
        // limits the spawn to three airships.
        R.spawnList.ForEach(e => e.chance = 0);
        R.spawnList[3].chance = 100;
        R.SendMessage("NextWave");
        Game.Run(40);
        Assert.Equal(4, R.EnemiesPerWave);
        var npc = Game.Find("NPC").transform;
        Assert.Equal(3, npc.childCount);
        foreach (Transform e in npc)
        {
            Assert.Equal("Airship(Clone)", e.name);
        }
    }

    [Fact]
    public void SpawnSpotsKeepAboveTheGroundNeverUnder200()
    {
        Level();
        var spot = Game.Find("Receiver/Spawner/SpawnSpot02").transform;
        Game.Run(1);
        // With the player at radius 4800, the spot sits near 4900. Moving the player to 5300 puts
        // it near 5320.
        Assert.InRange(spot.position.magnitude, 4898, 4902);
        Game.Find("Player").transform.position = new Vector3(0, 5300, 0);
        Game.Run(1);
        Assert.InRange(spot.position.magnitude, 5318, 5322);
    }

    [Fact]
    public void HelicopterClosesInAndItsShotsCostHealth()
    {
        Level();
        var h = Place(0, -400, 4850);
        Game.Run(49);
        Assert.False(h.GetComponent<EnemyWeapon>().reloading);
        Game.Run(250);
        Assert.InRange(Far(h), 200, 250);
        // Shots cost health in steps of 5, so after any hits health is below 300 and divisible by
        // 5.
        Assert.True(Health < 300 && Health % 5 == 0);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void HelicopterBacksOffClimbsAndFacesThePlayer()
    {
        Level();
        var near = Place(0, 0, 4850);
        var low = Place(0, -600, 4740);
        var right = Place(0, 600, 4850);
        Game.Run(40);
        // The helicopter that starts 50 above the player must end more than 80 away and be marked
        // goingBackward. The low one must climb past 4790, and the two side ones face opposite z
        // directions.
        Assert.True(Far(near) > 80 && near.GetComponent<Helicopter>().goingBackward);
        Assert.True(low.transform.position.magnitude > 4790);
        Assert.True(low.transform.Find("Graphics").forward.z < -0.9f);
        Assert.True(right.transform.Find("Graphics").forward.z > 0.9f);
    }

    [Fact]
    public void FlameBurnsWithinItsDistanceWhereTheFacingTestPasses()
    {
        Level();
        var f = Place(1, -150, 4850).GetComponent<EnemyFlameThrower>();
        Game.Run(1);
        f.GetComponent<Helicopter>().enabled = false;
        f.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);   // its down towards the player: the facing test fails
        Game.Run(100);
        // With the facing test failing, 100 frames cause no burn.
        Assert.Equal(300, Health);
        Assert.Empty(Game.Errors());
        f.GetComponent<Helicopter>().enabled = true;
        Game.Run(50);
        float h = Health;
        Assert.True(h < 300);
        // Raising minDistance to 100 at a range near 150 must keep further loss under 1 health
        // over 25 frames.
        f.minDistance = 100;
        Game.Run(25);
        Assert.InRange(Health, h - 1, h);
    }

    [Fact]
    public void WeaponNeedsSightAndFiresBursts()
    {
        Level();
        // Level with the player at (500, 4800), no bullet appears in 250 frames. At (500, 5100),
        // one appears within 5 frames.
        var h = Place(0, 500, 4800);
        h.GetComponent<Helicopter>().enabled = false;
        h.GetComponent<EnemyWeapon>().target = Game.Find("Player").transform;
        Game.Run(250);
        Assert.Null(GameObject.Find("EnemyBullet(Clone)"));
        h.transform.position = new Vector3(500, 5100, 0);
        Game.Run(5);
        Assert.NotNull(GameObject.Find("EnemyBullet(Clone)"));
        var w = Place(2, -300, 5000).GetComponent<EnemyWeapon>();
        w.mustHaveSight = false;
        w.fireInstantly = true;
        Game.Run(30);
        Assert.Equal(0, w.currentBurstBullets);
        int frames = 0;
        // This counts frames until the next burst starts, capped at 200. The count must be 80 to
        // 100.
        for (; w.currentBurstBullets == 0 && frames < 200; frames++)
        {
            Game.Run(1);
        }
        Assert.InRange(frames, 80, 100);
    }

    [Fact]
    public void RocketTurnsAfterOneSecondAndExplodesOnHitOrTimer()
    {
        Level();
        var rockets = new Rocket[2];
        for (int i = 0; i < 2; i++)
        {
            // Rocket 0 starts at (-200, 4800) with angle 0. Rocket 1 starts at (-100, 4800) turned
            // 180 degrees. Both aim at the player and deal 25.
            var prefab = R.spawnList[5].prefab.GetComponent<EnemyWeapon>().bullet.GetComponent<Rocket>();
            rockets[i] = Object.Instantiate(prefab, new Vector3(-200 + i * 100, 4800, 0), Quaternion.AngleAxis(i * 180, Vector3.forward));
            rockets[i].target = Game.Find("Player").transform;
            rockets[i].damage = 25;
        }
        Game.Run(49);
        // Rocket 0 keeps angle 0 through frame 49 and has turned by frame 100.
        Assert.Equal(0, rockets[0].transform.eulerAngles.z);
        Game.Run(51);
        Assert.NotEqual(0, rockets[0].transform.eulerAngles.z);
        // At most 275 health means at least one 25-damage hit landed, and rocket 1's Cube being
        // gone shows it exploded.
        Assert.True(Health <= 275 && rockets[1].transform.Find("Cube") == null);
        Game.Run(110);
        Assert.Null(rockets[0].GetComponent<Rocket>());
        Game.Run(50);
        Assert.Null(GameObject.Find("Rocket(Clone)"));
    }

    [Fact]
    public void ShipsActByThePlayersSideAndLaunchersKeepNear()
    {
        Level();
        var airship = Place(3, -300, 4950).GetComponent<Airship>();
        var left = Place(4, -300, 4720).transform;
        var right = Place(4, 200, 4720).transform;
        // Placed at x 4720, y 0, this ship sits beside the planet rather than above it. Its
        // vertical velocity must be 0 to one decimal place after 260 frames.
        var side = Place(4, 4720, 0).GetComponent<Rigidbody>();
        var far = Place(5, 3500, 4700);
        var launcher = Place(5, -600, 4800);
        var jet = Place(2, 600, 5000);
        var other = Place(2, 620, 5000);
        Game.Run(10);
        Assert.True(airship.turrets[0].enabled && !airship.turrets[2].enabled);
        Assert.Null(far.GetComponent<MobileMissileLauncher>());
        Assert.True(Vector3.Distance(jet.transform.position, other.transform.position) > 40);
        // The ship at x -300 has right set and the one at x 200 does not.
        Assert.True(left.GetComponent<NavalShip>().right && !right.GetComponent<NavalShip>().right);
        Game.Run(250);
        Assert.InRange(launcher.transform.position.magnitude, 4700, 4720);
        Assert.Equal(0, side.velocity.y, 1);
    }
}
