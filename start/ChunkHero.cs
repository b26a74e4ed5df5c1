using UnityEngine;

/// <summary>
/// The Unit hero's combat of its era, on the hero prefab: HeroCombatController (the Fire1 combo), HeroInteractionController
/// and HeroControllerNetworkManager. These three read the hero's flags from its HeroControllerManager: the chunk world's
/// mover (ChunkMover), or on the jump test level's hero a disabled one beside HeroController (StateMover).
/// </summary>
public static class ChunkHero
{
    public const int GroundLayer = 8;

    public static void Build(GameObject hero)
    {
        LayerMask.SetLayerName(GroundLayer, "Ground");
        var sprite = hero.AddComponent<SpriteRenderer>();
        sprite.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        hero.AddComponent<Animator>();

        var combat = hero.AddComponent<HeroCombatController>();
        combat.attack1Force = 0.5f;
        combat.attack2Force = 1f;
        combat.attack3Force = 2f;
        hero.AddComponent<HeroInteractionController>().gatheringLayer = 1 << ChunkGathering.GatheringLayer;
        hero.AddComponent<HeroControllerNetworkManager>();
        // The reactive gathering: a check around the hero for gathering areas, the controller that hits them on Interaction;
        // the player's id that loot magnets read, and the inventory's view for the master.
        var check = WorldScene.Obj("GatherCheck", hero);
        var reach = check.AddComponent<BoxCollider2D>();
        reach.isTrigger = true;
        reach.size = new Vector2(2, 2);
        hero.AddComponent<Dravirel.ReactiveGathering.GatherInteractor>().gatherCheck = check;
        hero.AddComponent<Dravirel.ReactiveGathering.GatherController>();
        hero.AddComponent<Dravirel.Network.PlayerIdentity>();
        hero.AddComponent<Dravirel.Inventory.Network.InventorySync>();
        hero.AddComponent<Dravirel.DefinitiveCombat.NetworkDamageable>();
        hero.AddComponent<Dravirel.DefinitiveCombat.Knockback>();
        // The hero the chat names.
        hero.AddComponent<Dravirel.RPG.Hero>().heroes = Dravirel.RPG.Heroes.Allure;

        // A spell on Skill1 that spends mana, cast standing or in the air; the hero's mana pool.
        hero.GetComponent<Unit>().mana = hero.GetComponent<Unit>().currentMana = 50;
        var spell = hero.AddComponent<Dravirel.DefinitiveCombat.Skill>();
        spell.shortcut = "Skill1";
        spell.manaConsume = 20;
        spell.castTime = 0.3f;
        spell.baseCooldown = 2;
        spell.skillParam = "Cast";
        spell.groundCast = false;
    }

    /// <summary>The jump test level's hero moves by HeroController (Unity's input axes, grounded by a probe at its feet); its
    /// HeroControllerManager, which needs the Mirror host's authority, stays disabled and holds the flags the combat reads.</summary>
    public static void StateMover(GameObject hero)
    {
        var feet = WorldScene.Obj("GroundCheck", hero);
        feet.transform.localPosition = new Vector3(0, -0.6f, 0);
        var mover = hero.AddComponent<HeroController>();
        mover.animator = hero.GetComponent<Animator>();
        mover.rb2d = hero.GetComponent<Rigidbody2D>();
        mover.groundCheck = feet.transform;
        mover.groundCheckRadius = 0.2f;
        mover.whatIsGround = 1 << GroundLayer;
        mover.jumpForce = 3000;

        var flags = hero.AddComponent<HeroControllerManager>();
        flags.rb2d = mover.rb2d;
        flags.animator = mover.animator;
        flags.enabled = false;
    }

    /// <summary>The HUD's hero name and portrait, which follow the name of the local player's hero (its prefab's).</summary>
    public static void Portrait(GameObject hud)
    {
        var name = WorldScene.Obj("HeroName", hud).AddComponent<Dravirel.Character.UI.HeroName>();
        name.text = name.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        var portrait = WorldScene.Obj("HeroImage", hud).AddComponent<Dravirel.Character.UI.HeroImage>();
        portrait.image = portrait.gameObject.AddComponent<UnityEngine.UI.Image>();
        foreach (var hero in new[] { "Allure", "Ninn", "Lance", "Rhys", "Vylat" })
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = hero;
            typeof(Dravirel.Character.UI.HeroImage).GetField(hero).SetValue(portrait, sprite);
        }
    }

    /// <summary>A thorn bush on the way east: a unit whose simple hitter, on the server, hits with the skill "slash" any unit
    /// of the hero's layer that enters it, through its damager (the hero is knocked back).</summary>
    public static void Thorns(Dravirel.Game.MistsOfNoyah game, GameObject prefabs)
    {
        // The collision fixers a knocked-back unit puts at its sides.
        game.CollisionFixer = WorldScene.Prefab(prefabs, "CollisionFixer");
        var thorns = WorldScene.Obj("Thorns");
        thorns.transform.position = new Vector3(60, 0, 0);
        var identity = thorns.AddComponent<Mirror.NetworkIdentity>();
        var unit = thorns.AddComponent<Unit>();
        unit.isNpc = true;
        unit.shouldHaveDespawner = false;
        unit.hp = 1000;
        unit.physicAttack = 100;
        var box = thorns.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(2, 2);
        var damager = thorns.AddComponent<Dravirel.DefinitiveCombat.NetworkDamager>();
        damager.unit = unit;
        var hitter = thorns.AddComponent<Dravirel.DefinitiveCombat.NetworkSimpleHitter>();
        hitter.identity = identity;
        hitter.isServer = true;
        hitter.networkDamager = damager;
        hitter.whatIsEnemy = 1 << 0;
        hitter.skill = game.skillDatabase.skills.Find(s => s.ID == "slash");
    }
}
