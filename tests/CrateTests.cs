/*
 * Exercises the air-drop crate and its gifts in Level01. Crates come either from the Receiver or
 * from its airDrop prefab cloned at a chosen point, and the floating text that is left behind
 * names the gift. Each test checks the objects or stats that gift should produce. Count and Text
 * rename whatever they find, so a later GameObject.Find lands on the next object instead of the
 * same one.
 */
using UnityEngine;
using Xunit;

public class CrateTests
{
    /// <summary>
    /// This is looked up on every access rather than cached, so it always resolves to the Receiver
    /// of the scene that Game.Start loaded last.
    /// </summary>
    static Receiver R => Game.Get<Receiver>("Receiver");
    static Transform Player => Game.Find("Player").transform;

    // No waves; the player hovers at (0, 4800).
    static void Level()
    {
        Game.Start("Level01");
        Game.Get<Control>("Player").gravity = 0;
        R.SpawnEnemies = false;
        Game.Run(1);
    }

    /// <summary>
    /// The cast is needed because Object.Instantiate on a plain Object returns Object; a prefab
    /// that is not a GameObject throws InvalidCastException here.
    /// </summary>
    static GameObject Make(Object prefab, Vector3 at) => (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);

    // How many objects of that name are in the scene; they are renamed so as to be counted once.
    static int Count(string name)
    {
        int n = 0;
        // GameObject.Find returns one active match, and renaming that match takes it out of the
        // next search, so the loop ends once none are left. The renamed objects stay renamed. For
        // example, three Sentry(Clone) give 3, and a second Count in the same test sees only
        // sentries made after the first.
        for (GameObject g; (g = GameObject.Find(name)) != null; n++)
        {
            g.name = "Counted";
        }
        return n;
    }

    static string Text()
    {
        // Renaming makes the next call find the text of the next crate. If no text exists, t is
        // null and reading its name throws.
        var t = GameObject.Find("TextAfterDeath(Clone)");
        t.name = "Read";
        return t.GetComponent<TextAfterDeath>().text;
    }

    [Fact]
    public void CrateFallsAboveThePlayerWhoFliesIntoItForAGift()
    {
        Game.Start("Level01");
        R.SpawnEnemies = false;
        R.airDropCooldown = 0.5f;
        GameObject drop = null;
        // The loop polls once a frame for up to 600 frames. If no crate appears in that time, drop
        // stays null and reading its transform throws.
        for (int i = 0; i < 600 && drop == null; i++)
        {
            Game.Run(1);
            drop = Game.Find("AirDrop(Clone)");
        }
        R.airDropCooldown = 100;
        var crate = drop.transform;
        Assert.True(Vector3.Distance(crate.position, Game.Find("Receiver/Spawner/MiddleSpawnPoint").transform.position) < 1);
        // Assert.False on a Transform uses Unity's bool conversion, which turns false once the
        // object is destroyed, so this checks that flying up collected the crate.
        Game.Run(150, KeyCode.UpArrow);
        Assert.False(crate);
        Assert.Contains(Text(), new[] { "Nuke +1", "Sentry +2", "Sentry +3", "Asteroid rain!", "Damage x2" });
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void EachGiftDoesWhatItsTextSays()
    {
        Level();
        var pw = Player.GetComponent<PlayerPowers>();
        var weapon = Player.GetComponent<Weapon>();
        // Shield gifts are allowed and nuke gifts are ruled out, so "Nu" must never appear in
        // seen, and the shield icon check below is meaningful.
        pw.canShield = true;
        pw.canNuke = false;
        Game.Find("UI/Canvas/PlayScreen/PowerIcons/DamageMultiplier").GetComponent<DamageMultiplier>().decrease = 25;
        string seen = "";
        for (int i = 0; i < 12; i++)
        {
            // The crate is made on the player, so one frame is enough for it to be collected and
            // its text spawned.
            Make(R.airDrop, Player.position);
            Game.Run(1);
            string t = Text();
            // The first two letters of each text identify the gift: Sh, Se, As, Da or Nu.
            seen += t.Substring(0, 2);
            if (t.StartsWith("Sentry"))
            {
                // Count renames the sentries, so earlier gifts' sentries are not counted again,
                // and the number must match this gift's "+n".
                Assert.Equal(t, "Sentry +" + Count("Sentry(Clone)"));
            }
            if (t[0] == 'D')
            {
                Assert.True(weapon.multiplier > 1);
                Game.Run(4);
                Assert.Equal(1, weapon.multiplier);
            }
        }
        // Split yields one more piece than there are matches. For example, "ShSeSh" splits into 3
        // pieces, so 3 + 1 = 4 is expected for two shield gifts.
        Assert.Equal((seen.Split("Sh").Length + 1).ToString(), pw.shieldIconText.text);
        // Here the piece count minus one is the number of asteroid gifts, and each gift must leave
        // exactly one AsteroidDrop(Clone).
        Assert.Equal(seen.Split("As").Length - 1, Count("AsteroidDrop(Clone)"));
        Assert.DoesNotContain("Nu", seen);
        foreach (string kind in new[] { "Sh", "Se", "As", "Da" })
        {
            Assert.Contains(kind, seen);
        }
    }

    [Fact]
    public void CrateBreaksNearTheGroundOrAfterItsTimer()
    {
        Level();
        // The low crate starts at y 4715 and the high one at 5500 with a 0.5 timer. The high one
        // must be gone after 27 frames while the low one remains, and the low one must be gone 50
        // frames later.
        var low = Make(R.airDrop, new Vector3(-300, 4715, 0));
        var high = Make(R.airDrop, new Vector3(300, 5500, 0));
        high.GetComponent<AirDrop>().timer = 0.5f;
        Game.Run(27);
        Assert.False(high);
        Assert.True(low);
        Game.Run(50);
        Assert.False(low);
        Assert.Equal(2, Count("CrateBreak(Clone)"));
    }

    static Sentry MakeSentry(float timer)
    {
        // The sentry prefab is read from the AirDrop component and placed 200 above the player.
        // Owner and timer are set before any frame runs.
        var s = Make(R.airDrop.GetComponent<AirDrop>().Sentry, Player.position + new Vector3(0, 200, 0)).GetComponent<Sentry>();
        s.owner = Player;
        s.timer = timer;
        return s;
    }

    [Fact]
    public void SentryShootsAnEnemyInRangeThenExplodes()
    {
        Level();
        var s = MakeSentry(3);
        var heli = Make(R.spawnList[0].prefab, new Vector3(-250, 4900, 0));
        Game.Run(25);
        Assert.Equal(heli.transform, s.target);
        Game.Run(125);
        Assert.False(heli);
        // Once the helicopter is destroyed, the sentry is expected to have stayed within 80 of the
        // player.
        Assert.InRange(Vector3.Distance(s.transform.position, Player.position), 0, 80);
        Game.Run(155);
        Assert.False(s);
        Assert.Equal(1, Count("Blast(Clone)"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void SentryLetsGoOfATargetThenChargesAtTheNextAndBlastsIt()
    {
        Level();
        var s = MakeSentry(1);
        var ship = Make(R.spawnList[3].prefab, new Vector3(-200, 4950, 0));
        // The Airship script is switched off so the ship only moves when the test moves it.
        // Jumping it to (-500, 5000) must clear the weapon's target on the next frame.
        ship.GetComponent<Airship>().enabled = false;
        Game.Run(5);
        Assert.Equal(ship.transform, s.target);
        ship.transform.position = new Vector3(-500, 5000, 0);
        Game.Run(1);
        Assert.Null(s.GetComponent<EnemyWeapon>().target);
        Game.Run(95);
        Assert.False(s.GetComponent<EnemyWeapon>().enabled);
        Assert.Equal("Particles/Additive", s.graphicObjects[0].material.shader.name);
        Assert.True(s.graphicObjects[1].material.GetColor("_TintColor").r > 0.9f);
        Game.Run(60);
        Assert.False(s);
        // The ship is expected to be left at 320 health after the sentry's blast.
        Assert.Equal(320, ship.GetComponent<NPCHealth>().Health);
    }

    [Fact]
    public void AsteroidRainFallsAroundThePlayerAndHurtsIt()
    {
        Level();
        Make(Resources.Load("AsteroidDrop"), Player.position);
        GameObject rock = null;
        // This polls up to 20 frames for either asteroid prefab's clone.
        for (int i = 0; i < 20 && rock == null; i++)
        {
            Game.Run(1);
            rock = GameObject.Find("Asteroid01(Clone)") ?? GameObject.Find("Asteroid02(Clone)");
        }
        var a = rock.transform.position - Player.position;
        // The first rock must appear 399 to 401 above the player and within 300 to either side.
        Assert.InRange(a.y, 399, 401);
        Assert.InRange(a.x, -300, 300);
        Game.Run(300);
        Assert.Null(GameObject.Find("AsteroidDrop(Clone)"));
        Assert.True(Game.Get<HealthScript>("Player").health < 300);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void AsteroidHurtsAnEnemyAndBreaksWhenShotAway()
    {
        Level();
        var heli = Make(R.spawnList[0].prefab, new Vector3(-300, 4900, 0));
        heli.GetComponent<Helicopter>().enabled = false;
        // The rock is the first asteroid prefab from the AsteroidDrop component, placed 30 above
        // the helicopter.
        var rock = Make(((GameObject)Resources.Load("AsteroidDrop")).GetComponent<AsteroidDrop>().asteroid[0], new Vector3(-300, 4930, 0));
        Game.Run(20);
        Assert.Equal(10, heli.GetComponent<NPCHealth>().Health);
        // After 39 damage the rock survives, and one more point destroys it, so 40 total is the
        // threshold shown.
        rock.SendMessage("ApplyDamage", 39f);
        Game.Run(1);
        Assert.True(rock);
        rock.SendMessage("ApplyDamage", 1f);
        Game.Run(1);
        Assert.False(rock);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
    }
}
