// The example's scenes, MainMenu and Level01, built in code as Unity's editor would have saved them:
// the objects, names, tags, layers, components and links that the scripts in src/ look up (shared/SCENES.md),
// with the inspector's values chosen for the game's scale (the ground is 4700 from the planet's centre).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example;

public static class Scenes
{
    /// <summary>
    /// Layer numbers for the objects' layer fields; the masks below turn them into bits, so layer 8
    /// is bit 256 and layer 9 is bit 512.
    /// </summary>
    const int PlayerLayer = 8, EnemyLayer = 9;
    /// <summary>
    /// Only bit 0, value 1: layer 0, where every object stays that is not moved to 8 or 9, the
    /// planet's sphere included.
    /// </summary>
    const int GroundMask = 1 << 0;                   // crates', spawners', trees' and airships' ground casts
    /// <summary>
    /// 1 + 512 = 513: layer 0 and the enemies' layer 9, so these casts pass through the player on
    /// layer 8.
    /// </summary>
    const int PlayerShots = (1 << 0) | (1 << 9);     // the player's bullets, laser, dash and hook throws; the sentries' bullets
    /// <summary>
    /// 1 + 256 = 257: layer 0 and the player's layer 8, so the enemies' bullets pass through the
    /// other enemies on layer 9.
    /// </summary>
    const int EnemyShots = (1 << 0) | (1 << 8);      // the enemies' bullets
    static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f), Green = new Color(0.2f, 0.6f, 0.2f);

    /// <summary>
    /// Hands the Host a builder for each name; Program's LoadScene call and later loads go by these
    /// two names, so a name not added here has no scene.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("MainMenu", BuildMainMenu);
        Host.AddScene("Level01", BuildLevel01);
    }

    // ---- Small builders -------------------------------------------------------------------------------------

    // A scene object, or a child of parent at a local position (its rotation that of the parent).
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before the local position, so x, y and z are measured in the parent's
        // space; without a parent they are world coordinates.
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            // Resets the rotation kept from the object's world pose when it is parented, so the
            // child starts turned exactly as its parent.
            go.transform.localRotation = Quaternion.identity;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        // Activation comes last, after the object is placed.
        go.SetActive(active);
        return go;
    }

    // A prefab's root: out of the running scene; its children are built under it.
    static GameObject Pre(string name) => Host.Prefab(new GameObject(name));

    /// <summary>
    /// Sets the local rotation in Euler degrees and hands the same object back, so it can wrap an
    /// Obj call inline.
    /// </summary>
    static GameObject Turned(GameObject go, float x, float y, float z)
    {
        go.transform.localRotation = Quaternion.Euler(x, y, z);
        return go;
    }

    static Renderer Paint(GameObject go, Color c)
    {
        var r = go.AddComponent<MeshRenderer>();
        // Each call makes its own material, so tinting one object's colour later leaves the others
        // as they are.
        r.material = new Material(Shader.Find("Standard")) { color = c };
        return r;
    }

    /// <summary>
    /// A clip with a name and a length, 1 when not given; Program's show prints the clip's name.
    /// </summary>
    static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);

    static AudioSource Sound(GameObject go, AudioClip clip = null)
    {
        var a = go.AddComponent<AudioSource>();
        a.clip = clip;
        return a;
    }

    // A particle system; not playing: its Play On Awake is off.
    static ParticleSystem Particles(GameObject go, float rate, float speed, float life, bool playing = true)
    {
        var p = go.AddComponent<ParticleSystem>();
        p.emissionRate = rate; p.startSpeed = speed; p.startLifetime = life;
        // Play On Awake being off is modelled by stopping the system at once; the rate, speed and
        // lifetime stay set for a later Play.
        if (!playing)
        {
            p.Stop();
        }
        return p;
    }

    static Rigidbody Body(GameObject go, float mass, float drag)
    {
        var rb = go.AddComponent<Rigidbody>();
        // Freezing Z keeps each body in the planet's XY plane, where all the scene's positions
        // lie.
        rb.mass = mass; rb.drag = drag; rb.constraints = RigidbodyConstraints.FreezePositionZ;
        return rb;
    }

    /// <summary>
    /// A trigger sphere detects overlaps without blocking; the enemies' ranges and the crate use
    /// that.
    /// </summary>
    static SphereCollider Ball(GameObject go, float radius, bool trigger = false)
    {
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius; c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// Only the size is set; the box stays centred on the object.
    /// </summary>
    static void Box(GameObject go, float x, float y, float z) => go.AddComponent<BoxCollider>().size = new Vector3(x, y, z);

    static Text Label(GameObject go, string text, bool enabled = true)
    {
        var t = go.AddComponent<Text>();
        t.text = text; t.enabled = enabled;
        return t;
    }

    // A slider from 0 to max; onValueChanged calls apply, as wired in the inspector (after the start value is set).
    static Slider Bar(string name, GameObject parent, float max, float value = 0, Action apply = null)
    {
        var s = Obj(name, parent).AddComponent<Slider>();
        // maxValue is set before value because the slider clamps value to its range: the
        // HealthBar's start of 300 would be cut to 1 under the default maximum.
        s.maxValue = max; s.value = value;
        if (apply != null)
        {
            // The slider's float is dropped; apply reads the slider itself. Added after the start
            // value, so building the slider calls nothing; this matters in the menus, whose slider
            // fields are filled only when Bar returns.
            s.onValueChanged.AddListener(v => apply());
        }
        return s;
    }

    // A short-lived effect; with a radius, a blast whose trigger hurts the enemies it touches.
    static GameObject Effect(string name, float timer, float radius = 0, float damage = 0)
    {
        // Every effect plays 100 particles a second at speed 10 for 0.5 seconds and is removed by
        // DieInSec after timer.
        var go = Pre(name);
        Particles(go, 100, 10, 0.5f);
        go.AddComponent<DieInSec>().timer = timer;
        // A radius of 0, the default, leaves a plain graphic; Blast (60 wide, 40 damage) and Nuke
        // (800, 150) are the ones that hurt.
        if (radius > 0)
        {
            Ball(go, radius, true);
            var b = go.AddComponent<BulletType2FX>();
            b.doDamageToEnemies = true; b.damage = damage;
        }
        return go;
    }

    // A point in the planet's plane at an angle (degrees, from +Y towards +X) and a distance from its centre.
    static Vector3 Around(float degrees, float radius)
    {
        double a = degrees * Math.PI / 180;
        // Sine gives X and cosine gives Y because the angle runs from +Y: 90 degrees at 4760 gives
        // (4760, 0, 0), and -30 degrees gives about (-2380, 4122, 0).
        return new Vector3((float)(radius * Math.Sin(a)), (float)(radius * Math.Cos(a)), 0);
    }

    /// <summary>
    /// Both scenes call this, so each one builds its own Music object; the AudioSource starts
    /// without a clip and SoundManager holds the two songs, 120 and 150 long.
    /// </summary>
    static void Music()
    {
        var music = Obj("Music");
        Sound(music);
        music.AddComponent<SoundManager>().songs = new[] { Clip("Song01", 120), Clip("Song02", 150) };
    }

    // ---- MainMenu -------------------------------------------------------------------------------------------

    static void BuildMainMenu()
    {
        var menu = Obj("Menu");
        var canvas = Obj("Canvas", Obj("UI"));
        Label(Obj("Play", canvas), "Play");
        var exit = Obj("Exit", canvas);
        Label(exit, "Exit");
        var settings = Obj("Settings", canvas);

        // Exit is both a label and the object handed to MainMenu; Play has no link from here.
        menu.AddComponent<MainMenu>().exitButton = exit;
        var qs = menu.AddComponent<QualitySettings>();
        // The method groups bind qs before its slider fields are set; that works because the
        // listeners only run on later changes.
        qs.sfx = Bar("SFX", settings, 1, 0, qs.ApplySFX);
        qs.mfx = Bar("MFX", settings, 1, 0, qs.ApplyMFX);
        // The volume sliders run from 0 to 1, the density sliders from 0 to 100, and all four
        // start at 0.
        qs.treeDensitySlider = Bar("TreeDensity", settings, 100, 0, qs.ApplyTreeDensity);
        qs.cloudDensitySlider = Bar("CloudDensity", settings, 100, 0, qs.ApplyCloudDensity);
        Music();
    }

    // ---- Level01 --------------------------------------------------------------------------------------------

    static void BuildLevel01()
    {
        // Effects and projectiles.
        var hitFx = Effect("BulletHit", 0.5f);
        var sparks = Effect("HitSparks", 1);
        var boom = Effect("Explosion", 3);
        // Its renderer gives the wreck a grey colour; the other effects are particles only.
        var wreck = Effect("Wreck", 3);   // the enemies' death graphic
        Paint(wreck, Grey);
        // Shared by the destroyer's bullets, the sentry's death and the hook, so changing its
        // radius or damage changes all three.
        var blast = Effect("Blast", 0.5f, 60, 40);
        var crateFx = Effect("CrateBreak", 2);
        var nuke = Effect("Nuke", 2, 800, 150);
        Sound(nuke, Clip("NukeBlast", 3));
        // One array for every explosion sound: rockets use the first, asteroids the second, and
        // each enemy's NPCHealth gets both.
        var expl = new[] { Clip("Explosion01", 2), Clip("Explosion02", 2) };

        // The player's bullets fly along their right, 18 a frame; the destroyer's sphere-cast and blast.
        GameObject Shot(string name, float power, float timer, GameObject fx, bool destroyer)
        {
            // Each call makes its own hit clip, so the two bullet prefabs share no AudioClip.
            var b = Pre(name);
            var s = b.AddComponent<Bullet>();
            s.Power = power; s.Timer = timer; s.ExplosionEffect01 = fx; s.mask = PlayerShots; s.hitSFX = Clip("BulletHit");
            // The chained assignment sets type2Bullet and useSphereCast to the same flag; the
            // radius of 10 is set on the gun's bullet too.
            s.type2Bullet = s.useSphereCast = destroyer; s.sphereCastRadius = 10;
            return b;
        }
        // Power 900 for 1.2 seconds against the destroyer's 700 for 1.5; only the destroyer's hit
        // effect is the damaging Blast.
        var gunBullet = Shot("Bullet", 900, 1.2f, hitFx, false);
        var destroyerBullet = Shot("DestroyerBullet", 700, 1.5f, blast, true);

        // The enemies' bullets fly along their forward; the sentries' hit enemies.
        GameObject EnemyShot(string name, int mask, float power)
        {
            var b = Pre(name);
            var s = b.AddComponent<EnemyBullet>();
            // Every enemy bullet lives 2 seconds and uses the small BulletHit effect.
            s.mask = mask; s.Power = power; s.Timer = 2; s.ExplosionEffect01 = hitFx; s.startSFX = Clip("EnemyShot");
            return b;
        }
        var enemyBullet = EnemyShot("EnemyBullet", EnemyShots, 450);
        // PlayerShots (513) leaves out the player's layer 8 and takes in the enemies' layer 9, so
        // the sentry, which fights for the player, hits enemies and the ground.
        var sentryBullet = EnemyShot("SentryBullet", PlayerShots, 600);

        // Rockets fly along their left; on layer 9 so that the player's bullets can shoot them down.
        var rocket = Pre("Rocket");
        rocket.tag = "Rocket";
        // Layer 9 also puts rockets inside EnemyShots' complement: the enemies' bullets (257) pass
        // through them.
        rocket.layer = EnemyLayer;
        Body(rocket, 1, 1);
        Ball(rocket, 3);
        // Power 250, a 4-second life, and a slow 0.05 turn rate.
        var rk = rocket.AddComponent<Rocket>();
        rk.power = 250; rk.timer = 4; rk.rotationSpeed = 0.05f;
        rk.explosionEffect = boom; rk.LaunchSFX = Clip("RocketLaunch"); rk.ExplSFX = expl[0];
        Particles(Obj("Smoke", rocket), 50, 5, 1);
        Paint(Obj("Cube", rocket), Grey);

        // The floating text and the asteroid rain, which the scripts load by name.
        var floating = Pre("TextAfterDeath");
        floating.AddComponent<TextAfterDeath>().timer = 2;
        Label(Obj("Text", Obj("Canvas", floating)), "");
        // Registered under the name the script loads it by, like the asteroid rain below.
        Host.AddResource("TextAfterDeath", floating);

        GameObject MakeAsteroid(string name, float radius)
        {
            var a = Pre(name);
            Body(a, 5, 0.2f);
            Ball(a, radius);
            Paint(a, Grey);
            Sound(a, Clip("AsteroidRumble", 3));
            // Each asteroid carries its own Gravity of 150 and a rumble clip.
            a.AddComponent<Gravity>().gravity = 150;
            var s = a.AddComponent<Asteroid>();
            s.FX = boom; s.SFX = expl[1]; s.damageToEnemy = 30; s.damageToPlayer = 20;
            return a;
        }
        var rain = Pre("AsteroidDrop");
        var drop = rain.AddComponent<AsteroidDrop>();
        drop.asteroid = new[] { MakeAsteroid("Asteroid01", 8), MakeAsteroid("Asteroid02", 12) };
        // The field names lenght and ammount are the script's own.
        drop.lenght = 300; drop.ammount = 30;
        Host.AddResource("AsteroidDrop", rain);

        // Enemies: tag Enemy, layer 9, a body, NPCHealth; the collider on the root with the scripts.
        GameObject Foe(string name, float health, int score, float mass, float drag)
        {
            // Every enemy gets the same Boom effect, Wreck graphic, explosion clips and crash
            // damage of 30; health and score come from the caller.
            var e = Pre(name);
            e.tag = "Enemy";
            e.layer = EnemyLayer;
            Body(e, mass, drag);
            var h = e.AddComponent<NPCHealth>();
            h.Health = health; h.score = score; h.FX01 = boom; h.deathGraphic = wreck; h.explSFX = expl; h.CrashDamageToPlayer = 30;
            return e;
        }

        // An EnemyWeapon on holder that turns gun (its up to the target) and fires from gun's muzzle:
        // bullets fly along the muzzle's forward, rockets along its left.
        EnemyWeapon Arm(GameObject holder, GameObject gun, GameObject bullet, float cooldown, float damage)
        {
            // Rocket mode is chosen by reference: only the rocket prefab itself counts.
            bool rockets = bullet == rocket;
            // Both turns put the fired direction along the gun's up: Euler(-90, 0, 0) turns the
            // muzzle's forward onto it for bullets, and Euler(0, 0, -90) turns its left onto it
            // for rockets. The muzzle sits 8 along the gun's up.
            var muzzle = Turned(Obj("Muzzle", gun, 0, 8, 0), rockets ? 0 : -90, 0, rockets ? -90 : 0);
            var w = holder.AddComponent<EnemyWeapon>();
            w.bullet = bullet; w.weapon = muzzle.transform; w.graphicsWeapon = gun.transform; w.rocketMode = rockets;
            // Bullets spread by 3, rockets fly straight.
            w.cooldown = cooldown; w.damage = damage; w.spread = rockets ? 0 : 3;
            return w;
        }

        GameObject Heli(string name, bool flames)
        {
            // The flame helicopter has 80 health and scores 30, the gun helicopter 60 and 25; both
            // weigh 1 with drag 2.
            var e = Foe(name, flames ? 80 : 60, flames ? 30 : 25, 1, 2);
            Ball(e, 12);
            var g = Obj("Graphics", e);
            Paint(g, Grey);
            // The Graphics child, not the root, is handed to NPCHealth as its graphic.
            e.GetComponent<NPCHealth>().graphic = g.transform;
            var h = e.AddComponent<Helicopter>();
            h.speed = 0.5f; h.avoidSpeed = 5; h.ascendSpeed = 0.5f; h.rotateSpeed = 0.1f;
            h.distanceBetweenTarget = flames ? 150 : 250; h.distanceToAvoid = flames ? 60 : 100;
            var gun = Obj("Gun", e, 0, -4, 0);
            if (!flames)
            {
                // The gun helicopter returns here with no flame, sound or EnemyFlameThrower.
                Arm(e, gun, enemyBullet, 1.5f, 5);
                return e;
            }
            // The gun is 4 from the root and the flame 16 from the gun, so however the gun turns
            // the flame stays at least 16 - 4 = 12 from the centre, the collider's radius.
            var flame = Turned(Obj("Flame", gun, 0, 16, 0), -90, 0, 0);   // flames along the gun's up, from outside the body
            Particles(flame, 200, 100, 1.8f);
            flame.AddComponent<ParticleColliderWeapon>();
            // An AudioSource with no clip; the flames' clip is held by EnemyFlameThrower instead.
            Sound(e);
            var f = e.AddComponent<EnemyFlameThrower>();
            f.weapon = gun.transform; f.damage = 0.25f; f.minDistance = 200; f.rotationSpeed = 0.2f; f.sfx = Clip("Flames", 2);
            f.sightAngle = 0.5f;   // it passes the facing test for a player more than 60 degrees off its down
            return e;
        }
        var heli = Heli("Helicopter", false);
        var flameHeli = Heli("FlameHelicopter", true);

        var jet = Foe("EnemyJet", 40, 40, 1, 1);
        Ball(jet, 10);
        // Two spheres on one object: the solid one of 10 is the body, the trigger of 40 a wider
        // zone around it.
        Ball(jet, 40, true);
        var ej = jet.AddComponent<EnemyJet>();
        ej.spawnPoints = new Transform[2];
        ej.power = 200; ej.AvoidPower = 300; ej.rotationSpeed = 0.1f; ej.minDistanceBetweenPoints = 100;
        var jw = Arm(jet, Obj("Gun", jet), enemyBullet, 2, 4);
        // Each burst fires 3 bullets 0.15 apart, every 2 seconds.
        jw.burstFire = true; jw.bulletsPerBurst = 3; jw.timeBetweenBurstFire = 0.15f;

        var airship = Foe("Airship", 400, 100, 10, 1);
        // A 160 by 50 box; the hull child named Airship carries the paint and is the NPCHealth
        // graphic.
        Box(airship, 160, 50, 50);
        var hull = Obj("Airship", airship);
        Paint(hull, Grey);
        airship.GetComponent<NPCHealth>().graphic = hull.transform;
        var air = airship.AddComponent<Airship>();
        air.altitudeMask = GroundMask; air.speed = 0.05f; air.combatDistance = 300; air.minAltitude = 150;
        air.turrets = new EnemyWeapon[4];
        // Half the box's width is 80 and the turrets' farthest X is 70, and Y -15 is within its
        // half-height of 25.
        float[] turretX = { 40, 70, -40, -70 };   // 0 and 1 fire to the right, 2 and 3 to the left; inside the hull
        for (int i = 0; i < 4; i++)
        {
            var t = Obj("Turret" + (i + 1), airship, turretX[i], -15, 0);
            // Each turret is its own holder and gun, and the array's order follows turretX.
            air.turrets[i] = Arm(t, t, enemyBullet, 2, 8);
        }

        // 250 health, 80 score, mass 2, and a flat 120 by 30 box.
        var navalShip = Foe("NavalShip", 250, 80, 2, 1);
        Box(navalShip, 120, 30, 40);
        var ns = navalShip.AddComponent<NavalShip>();
        ns.speed = 0.1f; ns.rotateSpeed = 0.1f;
        var aw = navalShip.AddComponent<AvoidWater>();
        aw.power = 100; aw.height = -200;   // the water line 4750 from the centre, above the ground
        navalShip.AddComponent<Gravity>().gravity = 30;   // it comes down to the water line
        ns.weapons = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            var c = Obj("Cannon" + (i + 1), navalShip, i == 0 ? 40 : -40, 30, 0);   // above the hull: rockets start clear of it
            // Each cannon holds its own rocket EnemyWeapon, 4 seconds apart at 20 damage, and
            // ns.weapons keeps the same transforms.
            Arm(c, c, rocket, 4, 20);
            ns.weapons[i] = c.transform;
        }

        var launcher = Foe("MissileLauncher", 150, 60, 2, 1);
        Ball(launcher, 12);
        var ml = launcher.AddComponent<MobileMissileLauncher>();
        // A gravity of -1, a turn power of 0.1, and a rocket launcher 10 above its centre firing
        // every 5 seconds.
        ml.gravity = -1; ml.turnPower = 0.1f;
        Arm(launcher, Obj("Launcher", launcher, 0, 10, 0), rocket, 5, 25);

        // The sentry and the crate that drops it.
        var sentry = Pre("Sentry");
        Body(sentry, 1, 2);
        Ball(sentry, 5);
        // The 300-wide trigger is kept and handed to Sentry as its target range; the solid sphere
        // of 5 is its body.
        var range = Ball(sentry, 300, true);
        Particles(sentry, 50, 10, 0.5f, false);
        var sentryGun = Obj("Gun", sentry);
        var st = sentry.AddComponent<Sentry>();
        // Paint returns the renderer, so graphicObjects holds the renderers of Body and Gun, not
        // their GameObjects.
        st.graphicObjects = new[] { Paint(Obj("Body", sentry), Grey), Paint(sentryGun, Grey) };
        st.deathFX = blast; st.targetRange = range; st.timer = 20; st.explosionDamage = 60; st.chargedColor = Color.red;
        st.distance = 80; st.followSpeed = 0.05f; st.brakeSpeed = 20; st.rotationSpeed = 2;
        // Fires every 0.4 seconds at 15 damage with the SentryBullet.
        Arm(sentry, sentryGun, sentryBullet, 0.4f, 15).fireInstantly = true;

        var crate = Pre("AirDrop");
        Body(crate, 1, 0.5f);
        Ball(crate, 15, true);
        Paint(crate, new Color(0.6f, 0.4f, 0.2f));
        crate.AddComponent<Gravity>().gravity = 30;
        var ad = crate.AddComponent<AirDrop>();
        // The crate holds the Sentry prefab itself; its trigger sphere of 15 and ground mask come
        // before the 60-second timer.
        ad.FX = crateFx; ad.Sentry = sentry; ad.mask = GroundMask; ad.sfx = Clip("Pickup"); ad.timer = 60;

        // The building's floors and their debris.
        var debris = Pre("Debris");
        for (int i = 0; i < 3; i++)
        {
            // Three chunks 14 apart at X -14, 0 and 14, the middle one raised by 14; each has its
            // own body, box, tag and Debris script.
            var chunk = Obj("Chunk" + i, debris, (i - 1) * 14, i == 1 ? 14 : 0, 0);
            chunk.tag = "Debris";
            Paint(chunk, Grey);
            Body(chunk, 1, 0.5f);
            Box(chunk, 10, 10, 10);
            var d = chunk.AddComponent<Debris>();
            d.Timer = 5; d.decaySpeed = 0.02f;
        }
        GameObject Floor(string name)
        {
            var f = Pre(name);
            Paint(f, Grey);
            Box(f, 60, 60, 60);
            var dp = f.AddComponent<DebrisParent>();
            // Foundation and Floor share one Debris prefab, 100 health and 50 score.
            dp.Health = 100; dp.score = 50; dp.Debris = new[] { debris }; dp.deathSFX = Clip("Collapse", 2);
            return f;
        }

        // The planet and the sea.
        var planet = Obj("Planet01");
        planet.tag = "World";
        // A solid sphere of 4700 at the origin on layer 0, so GroundMask's casts hit it;
        // everything placed around the planet is measured from this centre.
        Ball(planet, 4700);
        Paint(planet, Green);
        var sea = Obj("Sea");
        // The same material the renderer uses is handed to TextureOffset; the sea has no collider.
        var water = Paint(sea, new Color(0.1f, 0.3f, 0.8f)).material;
        sea.AddComponent<TextureOffset>().materials = new[] { water };
        sea.AddComponent<OffsetMaterial>().horizontalSpeed = 0.001f;

        // The UI.
        var canvas = Obj("Canvas", Obj("UI"));
        var playScreen = Obj("PlayScreen", canvas);
        Label(Obj("Score", playScreen), "Score: 000000");
        var multiplier = Obj("ScoreMultiplier", playScreen);
        Label(multiplier, "1x");
        Bar("Slider", multiplier, 100);
        // A second object named Score, told apart from the first by its path under
        // ScoreMultiplier.
        Label(Obj("Score", multiplier), "0");
        var icons = Obj("PowerIcons", playScreen);
        // Both icons start inactive showing 2.
        var shieldIcon = Label(Obj("ShieldIcon", icons, active: false), "2");
        var nukeIcon = Label(Obj("NukeIcon", icons, active: false), "2");
        var dmObject = Obj("DamageMultiplier", icons, active: false);
        var dm = dmObject.AddComponent<DamageMultiplier>();
        // The DamageMultiplier gets its own label and slider on the same inactive object.
        dm.text = Label(dmObject, "Damage x1"); dm.slider = Bar("Slider", dmObject, 100); dm.decrease = 0.1f;
        // Its maximum and start of 300 match the player's health below.
        var healthBar = Bar("HealthBar", playScreen, 300, 300);
        Obj("Fill Area", healthBar.gameObject).AddComponent<Image>();
        var overlay = Obj("DamageOverlay", playScreen);
        // Red with alpha 0, so the overlay starts invisible.
        overlay.AddComponent<Image>().color = new Color(1, 0, 0, 0);
        overlay.AddComponent<HealthImage>();
        // Disabled at the start; Control and Weapon both hold this one label as their message.
        var alert = Label(Obj("Alert", playScreen), "", false);

        // The death screen starts inactive; HighScore and Score are built under its Panel.
        var panel = Obj("Panel", Obj("DeathScreen", canvas, active: false));
        Label(Obj("HighScore", panel), "HighScore: 0");
        Label(Obj("Score", panel), "Score: 0");

        var pauseScreen = Obj("PauseScreen", canvas, active: false);
        // Only the two volume sliders here; the pause screen's QualitySettings gets no density
        // sliders.
        var qs = pauseScreen.AddComponent<QualitySettings>();
        qs.sfx = Bar("SFX", pauseScreen, 1, 0, qs.ApplySFX);
        qs.mfx = Bar("MFX", pauseScreen, 1, 0, qs.ApplyMFX);

        var hangar = Obj("Hangar", canvas);
        GameObject Parts(string name, int kind, params string[] options)
        {
            var group = Obj(name, hangar);
            var ps = group.AddComponent<PartSelector>();
            // Kind 0, 1 or 2 sets exactly one of the three flags; any other kind sets none.
            ps.isWeapon = kind == 0; ps.isSpecialAbility1 = kind == 1; ps.isSpecialAbility2 = kind == 2;
            ps.selectedColor = new Color(1, 0.8f, 0);
            foreach (string option in options)
            {
                var o = Obj(option, group);
                // Each option is an Image with a Label child holding the option's name.
                o.AddComponent<Image>();
                Label(Obj("Label", o), option);
            }
            return group;
        }
        // Child 3 is the fourth option, Laser; reordering the options would move the tip to
        // another part.
        var laserOption = Parts("Weapons", 0, "Gun", "Destroyer", "FlameThrower", "Laser").transform.GetChild(3).gameObject;
        Parts("Ability1", 1, "Nuke", "Hook");
        Parts("Ability2", 2, "Dash", "Shield");
        // The tip starts inactive under the laser option and is handed to ToolTip.
        var tip = Obj("Tip", laserOption, active: false);
        Label(tip, "A steady beam; it slows your turns.");
        laserOption.AddComponent<ToolTip>().toolTip = tip;

        var help = Obj("Message", canvas);
        Label(help, "UP to fly, LEFT/RIGHT to turn, X to fire, C and Z for your powers. RETURN to close.");
        help.AddComponent<Message>().saveTypeName = "HelpShown";

        // The player: forward away from the planet, right along the world's Z; built before the Manager,
        // so that Weapon.Start runs before WeaponsAndPowers.Start arms it.
        var player = Obj("Player", null, 0, 4800, 0);
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.right);
        Body(player, 1, 1).angularDrag = 20;   // a turn stops soon after the key is let go
        Ball(player, 10);
        Sound(player);
        // Graphics holds the visible jet and is handed to HealthScript apart from the Weapon
        // child.
        var graphics = Obj("Graphics", player);
        var jet01 = Obj("Jet01", graphics);
        foreach (string part in new[] { "Body", "LeftWing", "RightWing" })
        {
            Paint(Obj(part, jet01), Color.white);
        }
        // 12 ahead of the centre, past the collider's radius of 10, so shots leave outside the
        // player's own sphere.
        var weaponObject = Turned(Obj("Weapon", player, 0, 0, 12), 0, -90, 0);   // its right along the player's forward
        Obj("BulletStartFX", weaponObject, active: false);
        Obj("LaserStartFX", weaponObject, active: false);
        // 10 behind the centre and turned 180 degrees about Y, so its forward points back out of
        // the jet.
        var thruster = Turned(Obj("Thruster", player, 0, 0, -10), 0, 180, 0);
        Particles(thruster, 100, 30, 0.3f);
        thruster.AddComponent<LensFlare>();
        var smoke = Obj("Smoke", player);
        // A rate of 0: it emits nothing as built.
        Particles(smoke, 0, 10, 2);
        var dash = Obj("DashFX", player);
        Particles(dash, 100, 20, 0.5f, false);
        var shield = Obj("Shield", player);
        Paint(shield, Color.white).material.SetColor("_TintColor", Color.clear);
        // Inactive, with a rate of 0.
        var flamethrower = Obj("FlameThrower", player, 0, 0, 14, false);   // ahead of the player's collider
        Particles(flamethrower, 0, 150, 1.5f);
        flamethrower.AddComponent<ParticleColliderWeapon>();
        var laser = Obj("Laser", player, active: false);
        var beam = laser.AddComponent<LineRenderer>();
        beam.enabled = false;
        var laserHit = Obj("LaserHitFX", laser);
        Particles(Obj("Sparks", laserHit), 100, 10, 0.3f, false);
        var hookLine = Obj("HookLine", player, active: false);
        hookLine.AddComponent<LineRenderer>().enabled = false;
        // Inactive, 150 ahead, and used as both the hook and its start effect.
        var hookTip = Obj("HookTip", player, 0, 0, 150, false);

        var control = player.AddComponent<Control>();
        control.Thruster = thruster; control.message = alert;
        control.power = 5; control.gravity = -0.5f; control.maxAltitude = 1500; control.maxVelocity = 300; control.TurnSpeed = 300;   // above the laser's rotationSlow (250): firing it slows turns, not reverses them

        var weapon = player.AddComponent<Weapon>();
        weapon.mask = PlayerShots; weapon.message = alert; weapon.audioClips = new[] { Clip("GunShot") }; weapon.hitSFX = Clip("LaserHit");
        weapon.laser = beam; weapon.laserHitFX = laserHit; weapon.laserRange = 500; weapon.laserSFX = Clip("LaserBeam", 2);
        weapon.particleWeaponSFX = Clip("Flamethrower", 2);
        // 1 << 9 is 512: the hook catches only the enemies' layer.
        weapon.hook = hookTip.transform; weapon.hookStartFX = hookTip; weapon.hookMask = 1 << EnemyLayer;
        weapon.hookObjectMask = PlayerShots; weapon.hookFX = blast; weapon.hookDamage = 100; weapon.hookReleasePower = 1000;

        var health = player.AddComponent<HealthScript>();
        health.hitSparks = new[] { sparks }; health.SmokeFX = smoke; health.ExplosionFX = boom;
        health.Graphics = graphics; health.Weapon = weaponObject; health.healthBar = healthBar;
        // 300 health regenerating at 10, with 50 crash damage.
        health.health = 300; health.HealthRegen = 10; health.crashDamage = 50;
        health.hitSFX = Clip("PlayerHit"); health.deathSFX = Clip("PlayerDeath", 2); health.regenSFX = Clip("Regen");

        var powers = player.AddComponent<PlayerPowers>();
        // The dash casts with PlayerShots like the bullets.
        powers.dashFX = dash; powers.dashDistance = 250; powers.dashMask = PlayerShots;
        powers.dashColor = new Color(0.3f, 0.6f, 1); powers.dashSFX = Clip("Dash");
        powers.shield = shield; powers.shieldIconText = shieldIcon; powers.shieldLenght = 5; powers.shieldFX = Clip("Shield");
        powers.nuke = nuke; powers.nukeIconText = nukeIcon;

        // The camera follows the player and turns with the planet; it looks along -Z, so the jet's left is the screen's left.
        var cameraRoot = Obj("Camera", null, 0, 4800, 0);
        cameraRoot.AddComponent<cameraFollow>().target = player.transform;
        var pivot = Obj("Pivot", cameraRoot);
        var cp = pivot.AddComponent<CameraPivot>();
        cp.planet = planet.transform; cp.speed = 1;
        // 700 along the pivot's Z and turned 180 degrees, so it faces back towards the plane the
        // game moves in.
        var mainCamera = Turned(Obj("Main Camera", pivot, 0, 0, 700), 0, 180, 0);
        // Camera.main finds the camera by this tag.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        // The waves and the crates: the Receiver, with its Spawner kept beside the player.
        var receiver = Obj("Receiver");
        var rc = receiver.AddComponent<Receiver>();
        // Waves start at 3 enemies, grow by a factor of 1.2 and are capped at 25.
        rc.SpawnEnemies = true; rc.EnemiesPerWave = 3; rc.enemyIncreasePerWave = 1.2f; rc.maxEnemiesPerWave = 25;
        rc.airDrop = crate; rc.airDropCooldown = 12; rc.cameraPivot = pivot.transform;
        rc.spawnList = new List<Enemy>
        {
            new Enemy(heli, 60), new Enemy(flameHeli, 40), new Enemy(jet, 40),
            new Enemy(airship, 15), new Enemy(navalShip, 20), new Enemy(launcher, 25),
        };
        var score = receiver.AddComponent<ScoreCounter>();
        score.trackSpeed = 5; score.multiplierDecrease = 20;
        // Placed with the player at (0, 4800, 0), so its spots start at (±400, 5300) and the
        // middle one at (0, 5300).
        var spawner = Obj("Spawner", receiver, 0, 4800, 0);
        var sp = spawner.AddComponent<Spawner>();
        sp.planet = planet.transform; sp.mask = GroundMask; sp.difference = 400;
        sp.spawnPoints = new[] { Obj("SpawnSpot01", spawner, 400, 500, 0).transform, Obj("SpawnSpot02", spawner, -400, 500, 0).transform };
        Obj("MiddleSpawnPoint", spawner, 0, 500, 0);

        // Empty; nothing is added to it here.
        Obj("NPC");

        var manager = Obj("Manager");
        var wp = manager.AddComponent<WeaponsAndPowers>();
        // The first four follow the hangar's Weapons options: the two bullet prefabs, then the
        // player's FlameThrower and Laser objects; HookLine comes fifth.
        wp.ammunition = new[] { gunBullet, destroyerBullet, flamethrower, laser, hookLine };
        wp.powerFX = new[] { shield, dash };
        wp.powerIcons = icons.transform;
        var mm = manager.AddComponent<MainMenu>();
        // The same MainMenu script as in the menu scene, with inGame set and the three UI roots
        // linked.
        mm.inGame = true; mm.pauseScreen = pauseScreen; mm.playScreen = playScreen; mm.hangar = hangar;

        Music();

        // Scenery: trees put on the ground, drifting clouds, a building beside the start, a moon.
        var trees = Obj("Trees");
        trees.AddComponent<DisableRandomChildren>().areTrees = true;
        for (int i = 0; i < 8; i++)
        {
            var tree = Obj("Tree" + (i + 1), trees);
            // Eight trees 8 degrees apart from -30 to 26, 60 above the ground; Reposition's ground
            // cast gets GroundMask.
            tree.transform.position = Around(-30 + i * 8, 4760);
            Paint(tree, Green);
            tree.AddComponent<Reposition>().mask = GroundMask;
            tree.AddComponent<RandomizeRotation>();
        }

        var cloudMesh = Pre("CloudMesh");
        Paint(cloudMesh, Color.white);
        var clouds = Obj("Clouds");
        clouds.AddComponent<DisableRandomChildren>().areClouds = true;
        for (int i = 0; i < 6; i++)
        {
            // Six clouds 700 above the ground, rotate spreading them 60 degrees apart, from 0 to
            // 300.
            var cloud = Obj("Cloud" + (i + 1), clouds, 0, 5400, 0).AddComponent<Cloud>();
            cloud.planet = planet.transform; cloud.meshes = new[] { cloudMesh }; cloud.rotate = i * 60; cloud.speed = 1;
        }

        var building = Obj("Building", null, 350, 4760, 0);
        // Atan2(-350, 4760) is about -4.2 degrees, which turns the building's up to about (0.073,
        // 0.997), the direction of its position (350, 4760), about 73 above the ground.
        building.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(-350, 4760) * Mathf.Rad2Deg, Vector3.forward);   // up away from the planet
        var bd = building.AddComponent<Building>();
        bd.maxHeight = 6; bd.foundations = new[] { Floor("Foundation") }; bd.buildingParts = new[] { Floor("Floor") };

        // 9000 from the centre; RotateAround gets the planet as its origin.
        var moon = Obj("Moon", null, 0, 9000, 0);
        Paint(moon, Grey);
        var orbit = moon.AddComponent<RotateAround>();
        orbit.origin = planet.transform; orbit.speed = 0.01f; orbit.randomize = true;
    }
}
