/*
 * Covers player flight, damage, death, regeneration and scoring in Level01. Level fills the static
 * player, health and control fields, so every helper here needs Level to have run first. Kill
 * spawns an enemy far above the player and destroys it with 1000 damage. This lets score and
 * multiplier be checked without combat.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlightTests
{
    const string Play = "UI/Canvas/PlayScreen/", Multi = Play + "ScoreMultiplier", Death = "UI/Canvas/DeathScreen/Panel/";
    static Transform player;
    static HealthScript health;
    static Control control;

    static void Level()
    {
        Game.Start("Level01");
        Game.Get<Receiver>("Receiver").SpawnEnemies = false;
        player = Game.Find("Player").transform;
        health = player.GetComponent<HealthScript>();
        control = player.GetComponent<Control>();
        Game.Run(1);
    }

    static void Hit(float damage) => player.SendMessage("ApplyDamage", damage);

    static string Text(string path) => Game.Get<Text>(path).text;

    /// <summary>
    /// Measured from radius 4700. For example, the hovering start at (0, 4800) gives 100.
    /// </summary>
    static float Altitude() => player.position.magnitude - 4700;

    // 0: a helicopter, 3: an airship
    static void Kill(int kind)
    {
        // The enemy appears at (0, 6000) and gets one frame before the lethal damage.
        var foe = Object.Instantiate(Game.Get<Receiver>("Receiver").spawnList[kind].prefab, Vector3.up * 6000, Quaternion.identity);
        Game.Run(1);
        foe.SendMessage("ApplyDamage", 1000f);
        Game.Run(1);
    }

    [Fact]
    public void ThrustTurnsAndGravity()
    {
        Level();
        Game.Run(50, KeyCode.UpArrow);
        // Thrusting must raise the player without moving it off the y axis.
        Assert.True(Altitude() > 150 && player.position.x == 0 && player.position.z == 0);
        Game.Run(5, KeyCode.LeftArrow);
        Assert.True(player.forward.x > 0.3f);
        Game.Run(15, KeyCode.RightArrow);
        Assert.True(player.forward.x < -0.3f);
        // Zeroing velocity isolates gravity: 20 idle frames must lose more than 1 altitude.
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        float high = Altitude();
        Game.Run(20);
        Assert.True(Altitude() < high - 1);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void MaxAltitudeWarnsAndPullsBack()
    {
        Level();
        // With the limit at 50, thrusting past it shows the alert. Continued thrust still ends
        // below 50, and the alert then hides.
        control.maxAltitude = 50;
        var message = Game.Get<Text>(Play + "Alert");
        Game.Run(52, KeyCode.UpArrow);
        Assert.True(message.enabled && message.text == "Max altitude reached");
        Game.Run(60, KeyCode.UpArrow);
        Assert.True(Altitude() < 50);
        Assert.False(message.enabled);
    }

    [Fact]
    public void GraphicsLeanByTheSideToTheGround()
    {
        Level();
        var graphics = Game.Find("Player/Graphics").transform;
        foreach (float lean in new[] { 332f, 40f })
        {
            // An up vector of down should lean the graphics to 40 degrees, and up should give 332.
            player.rotation = Quaternion.LookRotation(Vector3.right, lean == 40 ? Vector3.down : Vector3.up);
            Game.Run(60);
            Assert.Equal(lean, graphics.localRotation.eulerAngles.z, 0);
        }
    }

    [Fact]
    public void CrashCostsByTheChangeOfSpeed()
    {
        Level();
        for (int i = 0; i < 2; i++)
        {
            // Each drop at speed 100 from 4716 costs 50. Health goes 300 to 250 to 200.
            player.position = new Vector3(0, 4716, 0);
            player.GetComponent<Rigidbody>().velocity = new Vector3(0, -100, 0);
            Game.Run(4);
            Assert.Equal(250 - 50 * i, health.health, 3);
        }
        Assert.NotNull(Game.Find("HitSparks(Clone)"));
    }

    [Fact]
    public void FiringTurnsByTurnSpeedLessRotationSlow()
    {
        Level();
        Game.Get<WeaponsAndPowers>("Manager").ApplyWeapon(3);
        Game.Run(2);
        Game.Run(5, KeyCode.X, KeyCode.LeftArrow);
        Assert.True(player.forward.x > 0.3f);
        // Setting rotationSlow equal to TurnSpeed must cancel turning while firing, leaving
        // forward nearly unchanged.
        player.GetComponent<Weapon>().rotationSlow = control.TurnSpeed;
        Game.Run(20, KeyCode.X);
        var forward = player.forward;
        Game.Run(30, KeyCode.X, KeyCode.LeftArrow);
        Assert.True(Vector3.Dot(forward, player.forward) > 0.999f);
    }

    [Fact]
    public void DamageDeathAndANewGame()
    {
        Level();
        ScoreCounter.Score = 70;
        // Taking 280 damage leaves 20 of 300. The health bar then reads 20 to 21, the smoke rate
        // is 300, and the overlay alpha is 0.3.
        Hit(280);
        Game.Run(30);
        Assert.InRange(Game.Get<Slider>(Play + "HealthBar").value, 20, 21);
        Assert.Equal(300, Game.Get<ParticleSystem>("Player/Smoke").emissionRate);
        Assert.Equal(0.3f, Game.Get<Image>(Play + "DamageOverlay").color.a, 3);
        Hit(20);
        Game.Run(1);
        // The last 20 damage kills the player. The graphics are hidden, Control is off and the
        // Rigidbody is removed.
        Assert.True(!Game.Find("Player/Graphics").activeSelf && !control.enabled && Game.Get<Rigidbody>("Player") == null);
        Assert.True(Game.Find("UI/Canvas/DeathScreen").activeSelf);
        Assert.Equal("Score: 70", Text(Death + "Score"));
        Assert.Equal("HighScore: 70", Text(Death + "HighScore"));
        Assert.Equal(70, PlayerPrefs.GetInt("HighScore"));
        // Return on the death screen starts a new run whose player is alive.
        Game.Run(2, KeyCode.Return);
        Assert.False(Game.Get<HealthScript>("Player").dead);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void RegeneratesSixSecondsAfterTheLastHit()
    {
        Level();
        control.gravity = 0;
        // A second hit at frame 150 resets the delay. 250 frames after it, health is still 298,
        // and 100 frames later it is back at 300.
        Hit(1);
        Game.Run(150);
        Hit(1);
        Game.Run(250);
        Assert.Equal(298, health.health);
        Game.Run(100);
        Assert.InRange(health.health, 300, 300.2f);
    }

    [Fact]
    public void InvincibleAndAnUnbeatenHighScore()
    {
        Level();
        health.Invincible = true;
        Hit(300);
        Assert.Equal(300, health.health);
        health.Invincible = false;
        PlayerPrefs.SetInt("HighScore", 1000);
        ScoreCounter.Score = 40;
        // A score of 40 below the stored 1000 leaves the high score untouched.
        Hit(300);
        Assert.Equal("Score: 40", Text(Death + "Score"));
        Assert.Equal("HighScore: 1000", Text(Death + "HighScore"));
        Assert.Equal(1000, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void KillScoresThenBanksAndCountsUp()
    {
        Level();
        var counter = Game.Get<ScoreCounter>("Receiver");
        // A large decrease lets the 2x multiplier run out within the 5 frames below.
        counter.multiplierDecrease = 1000;
        Kill(3);
        Assert.Equal(100, ScoreCounter.Score);
        Assert.Equal("2x", Text(Multi));
        Assert.Equal("100", Text("TextAfterDeath(Clone)/Canvas/Text"));
        Game.Run(5);
        Assert.Equal(100, counter.endScore);
        Assert.Equal(1, ScoreCounter.ScoreMulti);
        Assert.False(Game.Find(Multi).activeSelf);
        Game.Run(12);
        Assert.Equal(100, counter.displayedScore);
        // At this frame the label reads 60 while displayedScore is already 100.
        Assert.Equal("Score: 000060", Text(Play + "Score"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void FloorsAndKillsScoreTimesMultiplierUpToTwenty()
    {
        Level();
        var building = Game.Find("Building").transform;
        // Damaging the building's last child scores 50 at multiplier 1.
        building.GetChild(building.childCount - 1).SendMessage("ApplyDamage", 100f);
        Assert.Equal(50, ScoreCounter.Score);
        ScoreCounter.ScoreMulti = 25;
        Kill(0);
        // A multiplier of 25 is capped at 20, so the helicopter's 25 adds 500, for a total of 550.
        Assert.Equal(50 + 25 * 20, ScoreCounter.Score);
        Assert.Equal("MAX", Text(Multi));
    }
}
