/*
 * Checks scene components after scripted runs. Each test builds a Game from prefs, runs a command
 * script, then reads the last run's live objects through Find and Type, using dynamic access
 * because those types load in the run's own context. A second Run on the same Game restarts the
 * program but keeps the prefs file. The pool test uses InstanceManager directly, with no run.
 */
using System.Linq;
using Xunit;
using static Game;

public class ComponentTests
{
    [Fact]
    public void TheDecorationsOfAStreamedGardenTileComeAlive()
    {
        using var game = new Game(Veteran + "ToyUnlocked_Balloon=1\n");
        game.Run(Play + "wait 2\n");
        // Assert.All passes on an empty set, so the NotEmpty that follows stops this check from
        // passing when no balloon was streamed.
        Assert.All(game.Find("Baloon"), b => Assert.True(b.transform.position.y > 20));
        Assert.NotEmpty(game.Find("Baloon"));
        // The renderer type is looked up by name in the run's context, so the material is read
        // through dynamic. An offset below -1 shows the river texture has been scrolling.
        Assert.All(game.Find("GardenRiver"), r => Assert.True(((dynamic)r.transform.Find("RiverMesh/River").gameObject.GetComponent(game.Type("UnityEngine.Renderer"))).material.mainTextureOffset.x < -1));
        Assert.NotEmpty(game.Find("GardenRiver"));
        Assert.Contains(game.Find("UnityEngine.Animator"), a => a.runtimeAnimatorController != null);
    }

    [Fact]
    public void ABombedPyroBuildingLaunchesRocketsThatDestroyTheBuildingsWhereTheyLand()
    {
        using var game = new Game(Veteran);
        string output = game.Run(Play + "wait 2.2\ntap\nwait 4\n");
        Assert.Contains(game.Find("UnityEngine.ParticleSystem"), p => p.name == "ChimneySmoke" && p.isPlaying);
        Assert.Contains("pyroDestroy on MainController", output);
        Assert.Contains("fireworks on Fireworks", output);
        Assert.Empty(game.Find("PyroRocket"));
        // Single fails unless exactly one building stands at z 310.
        dynamic house = game.Find("Building").Single(b => b.transform.position.z == 310);
        Assert.True(house.transform.Find("HouseMesh").gameObject.GetComponent(game.Type("UnityEngine.Animation")).IsPlaying("destroy"));
    }

    [Fact]
    public void AnExplosionSphereGrowsThenGoesAndARepairShowsTheHealEffectAtEachParticle()
    {
        using var game = new Game(Veteran + "Candy=150\n");
        game.Run(Play + "wait 1\ntap\nframes 14\n");
        Assert.True(game.Find("ExplosionSphere").Single().transform.localScale.x > 0.5f);
        // A second Run restarts the program, so this measures 30 frames after a new tap, not 44
        // after the first tap.
        game.Run(Play + "wait 1\ntap\nframes 30\n");
        Assert.Empty(game.Find("ExplosionSphere"));
        Assert.NotEmpty(game.Find("Explosion"));

        game.Run(Play + "wait 12.5\nclick RepairButton\nwait 0.5\n");
        dynamic heal = game.Find("BomberHeal").Single();
        foreach (string particle in new[] { "Particle1", "Particle2" })
            Assert.NotNull(heal.transform.Find("HealAnimation/" + particle + "/HealSparkle"));
    }

    static dynamic[] Balls(Game game) => game.Find("UnityEngine.Rigidbody").Where(r => r.gameObject.tag == "Ball").ToArray();

    [Fact]
    public void TheBallSpawnerStopsAtItsMaximumAndADraggedBallIsFlung()
    {
        using var game = new Game(Veteran);
        game.Run("wait 4\n");
        // There is no PlayButton click, so the spawner runs in the menu scene. Two balls after 4 s
        // is its cap, and the drag in the next run must not raise it.
        Assert.Equal(2, Balls(game).Length);
        game.Run("wait 4\ndrag Ball 100\nwait 1\n");
        Assert.Equal(2, Balls(game).Length);
        Assert.Contains(Balls(game), b => b.velocity.x > 10 && b.transform.position.x > 5020);
    }

    [Fact]
    public void GroundChunksStreamAheadOfTheCameraAndThePassedOnesGo()
    {
        using var game = new Game(Veteran);
        game.Run(Play + "wait 20\n");
        float[] chunks = game.Find("UnityEngine.Transform").Where(t => t.name == "GroundChunk").Select(t => (float)t.position.z).ToArray();
        Assert.DoesNotContain(0f, chunks);
        Assert.Contains(1500f, chunks);
    }

    [Fact]
    public void APooledInstancePutBackIsHandedOutAgain()
    {
        var prefab = new UnityEngine.GameObject("Crate");
        var pool = new InstanceManager();
        InstanceData first = pool.GetInstance(prefab);
        Assert.NotSame(first.go, pool.GetInstance(prefab).go);
        // Two Crate instances are already out, so a Barrel id of 1 shows that ids are not a
        // running count across prefabs.
        Assert.Equal(1, pool.GetInstance(new UnityEngine.GameObject("Barrel")).id);
        // PutInstance deactivates the object, and GetInstance reactivates it when it hands the
        // object out again.
        pool.PutInstance(first);
        Assert.False(first.go.activeSelf);
        Assert.Same(first.go, pool.GetInstance(prefab).go);
        Assert.True(first.go.activeSelf);
    }
}
