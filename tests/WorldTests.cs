/*
 * Runs a loaded level through the Game helper to check world behaviour: building floors linked for
 * collapse, falling and fading debris, props that are kept or destroyed when placed, and the
 * camera, clouds, moon and sea moving as the player flies. It also covers a delayed tooltip and
 * timed effects, text and ships. Each test calls Level first, then advances frames with Game.Run
 * and checks positions, component state and that Game.Errors is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Densities are set before Game.Start so the scene loads with them. Enemy spawning is switched
    /// off so spawned enemies cannot disturb positions or score, and one frame runs so start-up
    /// code has finished before any assertion.
    /// </summary>
    static void Level()
    {
        QualitySettings.treeDensity = QualitySettings.cloudDensity = 100;
        Game.Start("Level01");
        Game.Get<Receiver>("Receiver").SpawnEnemies = false;
        Game.Run(1);
    }

    [Fact]
    public void BuildingStandsAndFallsFloorByFloor()
    {
        Level();
        // Child 0 is the ground floor. The three floors above it must sit 60, 120 and 180 units
        // away, each set as the DebrisParent.child of the floor below.
        Transform building = Game.Find("Building").transform, ground = building.GetChild(0);
        Assert.Equal(4, building.childCount);
        Assert.Equal(4700, ground.position.magnitude, 0);
        for (int i = 1; i < 4; i++)
        {
            Assert.Equal(60 * i, Vector3.Distance(ground.position, building.GetChild(i).position), 1);
            Assert.Equal(building.GetChild(i), building.GetChild(i - 1).GetComponent<DebrisParent>().child);
        }
        // Damaging floor 1 must leave only the ground floor after one frame and raise the score by
        // 50 + 100 + 150 = 300.
        building.GetChild(1).SendMessage("ApplyDamage", 100f);
        Game.Run(1);
        Assert.Equal(1, building.childCount);
        Assert.Equal(50 + 100 + 150, ScoreCounter.Score);
        Assert.NotNull(Game.Find("Debris(Clone)"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void DebrisFallsFadesAndGoes()
    {
        Level();
        var prefab = Game.Get<DebrisParent>("Building/Floor(Clone)").Debris[0];
        foreach (Transform chunk in prefab.transform)
        {
            // The timers are set on the prefab's chunks before Instantiate, so the spawned copy
            // starts with the short timer.
            chunk.GetComponent<Debris>().Timer = 0.1f;
        }
        var debris = Object.Instantiate(prefab, new Vector3(-200, 4900, 0), Quaternion.identity);
        var chunk0 = debris.transform.GetChild(0);
        // Distance from the origin serves as height. After 20 frames the chunk must be over 5
        // units lower and partly transparent, and after 40 more the debris must be gone; Unity's
        // overloaded == reports destroyed objects as null.
        float height = chunk0.position.magnitude;
        Game.Run(20);
        Assert.True(chunk0.position.magnitude < height - 5);
        Assert.InRange(chunk0.GetComponent<Renderer>().material.color.a, 0, 0.9f);
        Game.Run(40);
        Assert.True(debris == null);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void RepositionGroundsOrRemovesProps()
    {
        Level();
        Assert.Equal(4700, Game.Find("Trees/Tree1").transform.position.magnitude, 0);
        var building = Game.Find("Building").transform;
        // Both copies start 500 units above the building along its up axis. Only the copy with
        // destroyIfNotHitWorld cleared survives one frame, keeping its position and its 30-degree
        // z rotation.
        Vector3 above = building.position + building.up * 500;
        var tree = Game.Find("Trees/Tree2");
        var kept = Object.Instantiate(tree, above, Quaternion.AngleAxis(30, Vector3.forward));
        kept.GetComponent<Reposition>().destroyIfNotHitWorld = false;
        var removed = Object.Instantiate(tree, above, Quaternion.identity);
        Game.Run(1);
        Assert.True(removed == null);
        Assert.Equal(above, kept.transform.position);
        Assert.Equal(30, kept.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void TheWorldMoves()
    {
        Level();
        var player = Game.Find("Player").transform;
        player.position = new Vector3(4800, 0, 0);
        Vector3 cloud = Game.Find("Clouds/Cloud2").transform.position, moon = Game.Find("Moon").transform.position;
        var sea = Game.Get<Renderer>("Sea").material;
        // The player is placed at x 4800 and the up arrow is held for 10 frames. The camera must
        // then match the player's position, with the pivot's up axis along +x.
        Game.Run(10, KeyCode.UpArrow);
        Assert.Equal(player.position, Game.Find("Camera").transform.position);
        Assert.Equal(1, Game.Find("Camera/Pivot").transform.up.x, 3);
        Assert.NotNull(Game.Find("Clouds/Cloud2/CloudMesh(Clone)"));
        Assert.Equal(18.8f, Vector3.Distance(cloud, Game.Find("Clouds/Cloud2").transform.position), 1);
        Assert.Equal(15.7f, Vector3.Distance(moon, Game.Find("Moon").transform.position), 1);
        Assert.Equal(11 * (0.01f + 0.001f), sea.mainTextureOffset.x, 3);   // TextureOffset and OffsetMaterial, 11 frames
        Assert.NotEqual(0, Game.Find("Trees/Tree1").transform.eulerAngles.y);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void ToolTipShowsAfter40FramesUntilHidden()
    {
        Level();
        var option = Game.Find("UI/Canvas/Hangar/Weapons/Laser");
        option.SendMessage("Show");
        // The tip stays hidden for 39 frames after Show and appears on the 40th; one frame after
        // Hide it is hidden again.
        Game.Run(39);
        Assert.False(Game.Find("UI/Canvas/Hangar/Weapons/Laser/Tip").activeSelf);
        Game.Run(1);
        Assert.True(Game.Find("UI/Canvas/Hangar/Weapons/Laser/Tip").activeSelf);
        option.SendMessage("Hide");
        Game.Run(1);
        Assert.False(Game.Find("UI/Canvas/Hangar/Weapons/Laser/Tip").activeSelf);
    }

    [Fact]
    public void EffectsEndTextBlinksShipsFloat()
    {
        Level();
        var blast = Game.Get<WeaponsAndPowers>("Manager").ammunition[1].GetComponent<Bullet>().ExplosionEffect01;
        blast.GetComponent<DieInSec>().disableCollider = true;
        blast.GetComponent<DieInSec>().colTimer = 0.1f;
        // The prefab's DieInSec is configured before Instantiate, so the copy has lost its
        // collider 11 frames in and is destroyed by frame 26.
        blast = Object.Instantiate(blast);
        var text = (GameObject)Object.Instantiate(Resources.Load("TextAfterDeath"));
        // With the short timer, the text faces the camera after one frame. By frame 26 its alpha
        // is below zero, and by frame 86 it is destroyed.
        text.GetComponent<TextAfterDeath>().timer = 0.1f;
        var prefab = Game.Get<Receiver>("Receiver").spawnList[4].prefab;
        var sinking = (GameObject)Object.Instantiate(prefab, new Vector3(-1000, 4633.3f, 0), Quaternion.identity);   // 4740 out: under its water line
        var floating = (GameObject)Object.Instantiate(prefab, new Vector3(1000, 4700, 0), Quaternion.identity);
        // NavalShip is disabled on both ships. The lower ship must end more than 4741 from the
        // origin within 11 frames, and the other must stay under 4800.
        sinking.GetComponent<NavalShip>().enabled = floating.GetComponent<NavalShip>().enabled = false;
        Game.Run(1);
        Assert.Equal(Camera.main.transform.rotation, text.transform.rotation);
        Game.Run(10);
        Assert.True(blast != null && blast.GetComponent<Collider>() == null);
        Assert.True(sinking.transform.position.magnitude > 4741);
        Game.Run(15);
        Assert.True(blast == null);
        Assert.True(text.transform.Find("Canvas").Find("Text").GetComponent<Text>().color.a < 0);
        Game.Run(60);
        Assert.True(text == null);
        Assert.True(floating.transform.position.magnitude < 4800);
        Assert.Empty(Game.Errors());
    }
}
