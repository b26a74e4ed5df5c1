using Dravirel.Character.Movement;
using UnityEngine;

/// <summary>
/// The chunk world hero's mover: HeroControllerManager, the Mirror-era mover of the Unit hero (it needs the host's
/// authority over the spawned player, reads Rewired's Horizontal, Vertical, Jump and Dash, moves the body at the Unit's
/// moveSpeed and writes its facing, grounding and hanging back to the Unit). Its probes: the feet against the ground
/// layer, a wall probe before and one behind the hero, two water probes; its wings; the capsule body it measures. Beside
/// it the ladder climber it asks on every jump and the one-way platforms' drop (Space and down, which its crouch keeps
/// from jumping). West of the spawn the world ends in a ledge, with a ladder, and a high wall the hero can hang on.
/// </summary>
public static class ChunkMover
{
    public static void Build(GameObject hero)
    {
        // The body as the prefab gives it: gravity 1.8 (the value ExitWater restores), the run speed of 200 a second.
        hero.GetComponent<Rigidbody2D>().gravityScale = 1.8f;
        hero.GetComponent<Unit>().moveSpeed = 10000;
        var mover = hero.AddComponent<HeroControllerManager>();
        mover.groundCheck = Point(hero, "GroundCheck", 0, -0.6f);
        mover.groundCheckRadius = 0.2f;
        mover.whatIsGround = mover.whatIsWall = 1 << ChunkHero.GroundLayer;
        mover.wallCheck = Point(hero, "WallCheck", 0.55f, 0);
        mover.inverseWallCheck = Point(hero, "InverseWallCheck", -0.55f, 0);
        mover.wallCheckRadius = 0.15f;
        mover.waterCheck = Point(hero, "WaterCheck", 0, 0.3f);
        mover.waterDownCheck = Point(hero, "WaterDownCheck", 0, -0.6f);
        mover.whatIsWater = 1 << WorldHeroParts.WaterLayer;
        mover.waterCheckRadius = 0.2f;
        mover.wings = WorldScene.Obj("Wings", hero);
        mover.wings.AddComponent<ParticleSystem>();
        mover.wings.AddComponent<ParticleSystemRenderer>();
        mover.wings.SetActive(false);
        hero.AddComponent<LadderController>();
        hero.AddComponent<PlatformController>();

        // Its animator's clips that the mover plays end back in idle.
        var controller = new RuntimeAnimatorController();
        controller.AddState("idle", 1f, true);
        foreach (var clip in new[] { "landing_high", "hanging_Jump" })
        {
            controller.AddState(clip, 0.3f, false);
            controller.AddTransition(clip, "idle", true, 1f);
        }
        hero.GetComponent<Animator>().runtimeAnimatorController = controller;

        var ledge = WorldScene.Obj("WestLedge");
        ledge.layer = ChunkHero.GroundLayer;
        ledge.transform.position = new Vector3(-4, -2.05f, 0);
        ledge.AddComponent<BoxCollider2D>().size = new Vector2(8, 2);
        var wall = WorldScene.Obj("WestWall");
        wall.layer = ChunkHero.GroundLayer;
        wall.transform.position = new Vector3(-9, 4, 0);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(2, 14);
        // A ladder on the ledge, 8 high, that the climber takes on up.
        var ladder = WorldScene.Obj("Ladder");
        ladder.tag = "Ladder";
        ladder.transform.position = new Vector3(-3, 3, 0);
        var rungs = ladder.AddComponent<BoxCollider2D>();
        rungs.isTrigger = true;
        rungs.size = new Vector2(1, 8);
    }

    static Transform Point(GameObject hero, string name, float x, float y)
    {
        var point = WorldScene.Obj(name, hero).transform;
        point.localPosition = new Vector3(x, y, 0);
        return point;
    }
}
