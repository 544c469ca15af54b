/*
 * Checks the player's weapons and powers against enemies that only take damage. Weapons are
 * switched through WeaponsAndPowers or the hangar, and the Z, X and C keys fire, use powers or
 * dash. Level turns Control off by default, so only the power under test moves the player. Foe
 * places targets relative to the player's facing, and Moved measures how far the player went.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests
{
    static Transform player;

    // Level01 without waves; still: Control off, so only the power tested moves the player.
    static void Level(bool still = true)
    {
        Game.Start("Level01");
        Game.Get<Receiver>("Receiver").SpawnEnemies = false;
        Game.Run(2);
        Game.Get<Control>("Player").enabled = !still;
        player = Game.Find("Player").transform;
    }

    // An enemy that only takes damage, placed ahead of the player and aside.
    static NPCHealth Foe(int kind, float ahead, float aside = 0)
    {
        // ahead runs along the player's forward and aside along its up, so targets follow
        // whichever way the player faces.
        var at = player.position + player.forward * ahead + player.up * aside;
        var e = (GameObject)Object.Instantiate(Game.Get<Receiver>("Receiver").spawnList[kind].prefab, at, Quaternion.identity);
        foreach (var m in e.GetComponents<MonoBehaviour>())
        {
            // Every script but NPCHealth, or a type derived from it, is disabled, so the enemy
            // neither moves nor shoots.
            m.enabled = m is NPCHealth;
        }
        return e.GetComponent<NPCHealth>();
    }

    static float Moved(Vector3 from) => Vector3.Distance(from, player.position);

    /// <summary>
    /// This is the color of a hangar option, which marks the selected one.
    /// </summary>
    static Color Mark(string option) => Game.Get<Image>("UI/Canvas/Hangar/" + option).color;

    static string Icon(string name) => Game.Get<Text>("UI/Canvas/PlayScreen/PowerIcons/" + name).text;

    [Fact]
    public void ShootingWithXKills()
    {
        // A helicopter 80 ahead dies within 41 frames of fire, leaving a "25" text, an explosion
        // and a wreck.
        Level(false);
        var heli = Foe(0, 80);
        Game.Run(1, KeyCode.X);
        Assert.True(Game.Find("Player/Weapon/BulletStartFX").activeSelf);
        Game.Run(40, KeyCode.X);
        Assert.True(heli == null);
        Assert.Equal("25", Game.Get<TextAfterDeath>("TextAfterDeath(Clone)").text);
        Assert.NotNull(Game.Find("Explosion(Clone)"));
        Assert.NotNull(Game.Find("Wreck(Clone)"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void DestroyerBlastFlamesAndLaser()
    {
        Level();
        var weapons = Game.Get<WeaponsAndPowers>("Manager");
        weapons.ApplyWeapon(1);
        Game.Run(1);
        // Weapon 1 must destroy both the helicopter in line and the one 40 to the side within 20
        // frames.
        NPCHealth hit = Foe(0, 100), near = Foe(0, 100, 40);
        Game.Run(20, KeyCode.X);
        Assert.True(hit == null && near == null);

        weapons.ApplyWeapon(2);
        Game.Run(40);
        var target = Foe(0, 150);
        Game.Run(10, KeyCode.X);
        // Weapon 2 leaves the target at 51 after 10 frames of fire, and stops emitting one frame
        // after release.
        Assert.Equal(51, target.Health);
        Game.Run(1);
        Assert.Equal(0, Game.Get<ParticleSystem>("Player/FlameThrower").emissionRate);

        weapons.ApplyWeapon(3);
        Game.Run(1);
        Game.Run(10, KeyCode.X);
        var beam = Game.Get<LineRenderer>("Player/Laser");
        // The beam's texture scale is 0.252 while it ends on the target at 150, and it becomes 1
        // once the target is gone.
        Assert.Equal(0.252f, beam.material.mainTextureScale.x, 3);
        Assert.Equal(37, target.Health, 3);
        Object.Destroy(target.gameObject);
        Game.Run(2, KeyCode.X);
        Assert.Equal(1, beam.material.mainTextureScale.x, 3);
        Game.Run(1);
        Assert.False(beam.enabled);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void HangarLoadoutArmsNowAndNext()
    {
        Level(false);
        var weapons = Game.Find("UI/Canvas/Hangar/Weapons");
        // Option 3 selects the laser and marks it (1, 0.8, 0). Ability2 option 1 gives the shield.
        // Both must survive a restart with the same prefs.
        weapons.SendMessage("Select", 3);
        Assert.Equal(new Color(1, 0.8f, 0), Mark("Weapons/Laser"));
        weapons.SendMessage("ApplySettings");
        Game.Find("UI/Canvas/Hangar/Ability2").SendMessage("Select", 1);
        Game.Run(1);
        Assert.True(Game.Get<Weapon>("Player").isLaser);

        Game.Start("Level01", keepPrefs: true);
        Game.Run(2);
        Assert.True(Game.Get<Weapon>("Player").isLaser);
        Assert.True(Game.Get<PlayerPowers>("Player").canShield);
        Assert.Equal(new Color(1, 0.8f, 0), Mark("Weapons/Laser"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void CDashesAndZDropsANuke()
    {
        Level(false);
        Vector3 start = player.position;
        Game.Run(1, KeyCode.C);
        // With Control on, one dash moves the player 250 in a single frame.
        Assert.Equal(250, Moved(start), 0);
        Game.Run(5);
        Assert.True(Game.Get<Renderer>("Player/Graphics/Jet01/Body").material.color.r < 0.8f);
        var airship = Foe(3, 300);
        Game.Run(1, KeyCode.Z);
        Game.Run(1);
        // The nuke brings the airship 300 ahead down to 250 health and leaves one nuke.
        Assert.Equal(250, airship.Health);
        Assert.Equal("1", Icon("NukeIcon"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void DashNukeAndShieldLimits()
    {
        Level();
        var powers = Game.Get<PlayerPowers>("Player");
        Foe(0, 100);
        Vector3 start = player.position;
        Game.Run(1, KeyCode.C);
        // With a helicopter 100 ahead, the dash stops at 81, and a second dash gets no further.
        Assert.Equal(81, Moved(start), 0);
        Game.Run(1, KeyCode.C);
        Assert.InRange(Moved(start), 78, 82);

        powers.nukeAmmount = 0;
        Game.Run(1, KeyCode.Z);
        Assert.Null(Game.Find("Nuke(Clone)"));
        powers.nukeAmmount = 2;
        // Two presses on consecutive frames with 2 nukes leave 1.
        Game.Run(1, KeyCode.Z);
        Game.Run(1, KeyCode.Z);
        Assert.Equal("1", Icon("NukeIcon"));

        powers.canDash = false;
        // With dash off and the shield ability applied, C raises the shield. Its 0.1 length must
        // expire within 100 frames, ending invincibility and fading the tint.
        Game.Get<WeaponsAndPowers>("Manager").ApplySpecialAbillities2(1);
        powers.shieldLenght = 0.1f;
        var health = Game.Get<HealthScript>("Player");
        var tint = Game.Get<Renderer>("Player/Shield").material;
        Game.Run(1, KeyCode.C);
        Assert.Equal("1", Icon("ShieldIcon"));
        Assert.True(health.Invincible);
        Assert.True(tint.GetColor("_TintColor").a > 0);
        Game.Run(100);
        Assert.False(health.Invincible);
        Assert.True(tint.GetColor("_TintColor").a < 0.01f);
    }

    [Fact]
    public void HookGrabsPullsThrowsAndMisses()
    {
        Level();
        Game.Get<PlayerPowers>("Player").canNuke = false;
        Game.Get<WeaponsAndPowers>("Manager").ApplySpecialAbillities1(1);
        // The rock is on layer 9 with a collider and an EnemyWeapon. The hook grabs it 250 ahead
        // and disables its gun.
        var rock = new GameObject("Rock") { layer = 9 };
        rock.AddComponent<SphereCollider>().radius = 12;
        var gun = rock.AddComponent<EnemyWeapon>();
        rock.transform.position = player.position + player.forward * 250;
        var airship = Foe(3, 600);
        Game.Run(1, KeyCode.Z);
        Assert.False(gun.enabled);
        Game.Run(60);
        var line = Game.Get<LineRenderer>("Player/HookLine");
        Assert.True(line.enabled);
        // After 60 frames the line is shown and the rock has been pulled to 145 to 160 from the
        // player.
        Assert.InRange(Moved(rock.transform.position), 145, 160);
        Game.Run(1, KeyCode.Z);
        Game.Run(30);
        Assert.False(line.enabled);
        Assert.Equal(400 - 100 - 20, airship.Health);   // the hook once, and its crash into the rock

        // A third press with nothing to grab shows "Invalid Target", which hides within 50 frames.
        Game.Run(1, KeyCode.Z);
        var message = Game.Get<Text>("UI/Canvas/PlayScreen/Alert");
        Assert.Equal("Invalid Target", message.text);
        Game.Run(50);
        Assert.False(message.enabled);
        Assert.Empty(Game.Errors());
    }
}
