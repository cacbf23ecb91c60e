/*
 * Plays small built levels against the hazard scripts (bomb and detonator, spike, dumbbell, clamp
 * trap, electric baton, gun fire, thumb hand, lava with a chest, and water lake) and checks who
 * dies, which sounds play, quest progress and whether the girl gets through. Pieces are built with
 * the base class's helpers and given their component; some hang from ropes and are dropped with
 * Cut at their x, as is the girl placed with Hung. Time is driven by Play, Wait and Until, and
 * results are read through Find, Live, Sounds and DiedOf.
 */
using System.Linq;
using Quest;
using UnityEngine;
using Xunit;

public class LevelHazardTests : LevelTest
{
    [Fact]
    public void Detonator_sets_off_the_bomb_once_killing_and_crumbling_only_what_is_in_reach()
    {
        Levels.Floor(lv, MoveDir.Right);
        Walker(-3f);
        GameObject b = Piece("Bomb", 2f, F + 0.4f, 0.6f, 0.6f, "Bomb");
        Levels.AddSprite(b, "bomb");
        Bomb bomb = b.AddComponent<Bomb>();
        bomb.dameRadius = 1.5f;
        // The mask combines Obst with the bit for Levels.LayerGround, the layer the BrokenLand box
        // below is built on.
        bomb.atkMask = Obst | (1 << Levels.LayerGround);
        bomb.exEffect = Levels.Fx(b.transform, "exEffect");
        GameObject d = Piece("Detonator", -1f, F + 0.2f, 0.6f, 0.4f);
        Levels.AddAnimation(d, Levels.Clip("Lever", 0.3f));
        d.AddComponent<Detonators>().bomb = bomb;
        // In, at 2.8, is 0.8 from the bomb at 2 and inside dameRadius 1.5; Out, at 4.4, is 2.4
        // away and outside it.
        Dog("In", 2.8f, 0f, 0f, true).atkMask = 0;
        Dog("Out", 4.4f, 0f, 0f, true).atkMask = 0;
        GameObject land = Levels.Box(lv, "BrokenLand", 2f, F + 1.6f, 1.5f, 0.4f, Levels.LayerGround, "BrokenLand", false);
        Levels.AddAnimation(land, Levels.Clip("Land_Break", 0.5f));
        land.AddComponent<BrokenLand>();
        // The crate rests on the BrokenLand (land at F + 1.6, crate at F + 2.1); the last
        // assertion expects it to have fallen below F + 0.5 once the land is gone.
        Levels.AddBody(Levels.Box(lv, "Crate", 2f, F + 2.1f, 0.6f, 0.6f, 0, "Untagged", false), false);
        Play(0f);
        Until(() => Girl.isMoving);
        float stop = Until(() => !Girl.isMoving);
        Assert.Equal(0.5f, Until(() => Sounds("bomb_explorer") > 0) - stop, 1);
        Assert.False(Girl.isMoving);
        Assert.True(Live<Dog>("In").isDie);
        Assert.False(Live<Dog>("Out").isDie);
        Assert.Equal(1, Sounds("dog_die"));
        Assert.Equal(1, Sounds("land_destroy"));
        Assert.Equal(2, QuestManager.Instance.questData.QuestList.First(q => q.missionType == MissionType.Kill_dog).stateRcv);
        Wait(1f);
        Assert.True(Girl.isMoving);
        Assert.True(X(Girl) > 0f);
        // Still one explosion sound a second later, so the bomb goes off once, and its object is
        // gone.
        Assert.Equal(1, Sounds("bomb_explorer"));
        Assert.Null(Find<Bomb>());
        Assert.True(Live<Rigidbody2D>("Crate").transform.position.y < F + 0.5f);
    }

    [Fact]
    public void Spike_kills_a_policeman_walking_onto_it()
    {
        Levels.Floor(lv, MoveDir.Right);
        PoliceMan police = Guard<PoliceMan>("PoliceMan", -3f);
        police.isMove = true;
        police.a = -3f;
        police.b = 3f;
        police.speed = 3f;
        Piece("Spike", 0f, F + 0.3f, 0.8f, 0.6f).AddComponent<Spike>();
        // Walking from -3 at speed 3, the policeman reaches the spike at 0 in about a second, well
        // inside the 3f given to Play.
        Play(3f);
        Assert.True(Find<PoliceMan>().isDie);
        Assert.Equal(1, Sounds("soldier_die"));
    }

    [Fact]
    public void Dumbbell_kills_while_falling_and_spares_the_girl_once_on_the_ground()
    {
        Levels.Floor(lv, MoveDir.Right);
        Dog("Dog", 1f, 0f, 0f, true).atkMask = 0;
        GameObject go = Piece("Dumbbell", 1f, 0f, 0.8f, 0.6f, "Dumbbell", true);
        go.GetComponents<BoxCollider2D>()[1].size = new Vector2(0.9f, 1.2f);
        go.AddComponent<Dumbbell>();
        Levels.Rope(lv, new Vector2(1f, 5.5f), go.GetComponent<Rigidbody2D>(), 10);
        Hung(-3f);
        Play();
        // The dumbbell is dropped first, onto the dog at x 1 beneath it; the girl is cut down only
        // after it has landed, so she walks past a resting dumbbell.
        Cut(1f);
        Wait(1.5f);
        Assert.True(Find<Dog>().isDie);
        Assert.Equal(1, Sounds("dumbbell"));
        Cut(-3f);
        Wait(3f);
        Assert.False(Girl.isDie);
        // An x above 1.5 puts her past the dumbbell at 1.
        Assert.True(X(Girl) > 1.5f);
    }

    GameObject Trap(string name, float x, float y, bool body)
    {
        GameObject go = Piece(name, x, y, 0.6f, 0.4f, "Untagged", body);
        // Two jaw sprites sit 0.15 either side of the trap's centre; the clamp test reads Sprite's
        // world rotation after the snap.
        Levels.AddSprite(Levels.Child(go.transform, "Sprite", -0.15f, 0f), "jaw");
        Levels.AddSprite(Levels.Child(go.transform, "Sprite1", 0.15f, 0f), "jaw");
        go.AddComponent<ClampTrap>();
        return go;
    }

    [Fact]
    public void ClampTrap_is_armed_by_the_board_it_lies_on_and_snaps_on_the_girl()
    {
        Levels.Floor(lv, MoveDir.Right);
        Walker(-3.5f);
        // The assertions place her death between 0.5 and 1.5, by Armed at 1.5, so Loose at -1.5
        // (no body, raised to F + 1) does not kill her.
        Trap("Loose", -1.5f, F + 1f, false);
        Trap("Armed", 1.5f, F + 0.25f, true);
        Play();
        Wait(2f);
        Assert.True(Girl.isDie);
        Assert.True(DiedOf("ClampTrap"));
        Assert.InRange(X(Girl), 0.5f, 1.5f);
        Assert.Equal(80f, Live<ClampTrap>("Armed").transform.Find("Sprite").rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void ElectricBaton_is_harmless_until_it_touches_a_board_then_kills_numofEffect_victims()
    {
        Levels.Floor(lv, MoveDir.Right);
        Walker(-3.5f);
        Piece("Loose", -2f, F + 1f, 0.3f, 0.3f).AddComponent<ElectricBaton>().isAttack = false;
        // Laid has a body and sits low on the floor, unlike Loose; with numofEffect 1 it kills the
        // dog, whose 0.5 to 3 patrol crosses x 1, and spares the girl who comes after.
        ElectricBaton laid = Piece("Laid", 1f, F + 0.15f, 0.6f, 0.3f, "Untagged", true).AddComponent<ElectricBaton>();
        laid.isAttack = false;
        laid.numofEffect = 1;
        Dog("Dog", 2.2f, 0.5f, 3f);
        Play();
        Wait(1.5f);
        Assert.True(Find<Dog>().isDie);
        Assert.False(Girl.isDie);
        Assert.True(X(Girl) > 1.5f);
    }

    [Fact]
    public void GunFire_stays_cold_while_hanging_then_armed_by_BrokenLand_burns_what_its_ray_reaches()
    {
        // The floor spans x -2 to 4.5 (centre 1.25, width 6.5) and the BrokenLand fills -4.5 to -2
        // beside it, both 3 tall.
        Levels.Board(lv, "Floor", 1.25f, F - 1.5f, 6.5f, 3f, MoveDir.None);
        Levels.Box(lv, "BrokenLand", -3.25f, F - 1.5f, 2.5f, 3f, Levels.LayerGround, "BrokenLand", false);
        Dog("Ahead", 2f, 0f, 0f, true).atkMask = 0;
        Dog("Behind", -4f, 0f, 0f, true).atkMask = 0;
        GameObject go = Piece("GunFire", -3f, 0f, 0.8f, 0.6f, "Obstances", true);
        // PointFire sits 0.4 right of the gun's centre; Ahead at 2 is to the gun's right and
        // Behind at -4 to its left, so the assertions expect only the right side to burn.
        Levels.Child(Levels.Child(go.transform, "Sprite", 0f, 0f).transform, "PointFire", 0.4f, 0f);
        GameObject fx = Levels.Fx(go.transform, "FireFx");
        fx.AddComponent<ParticleSystem>();
        GunFire gun = go.AddComponent<GunFire>();
        gun.fireFx = fx;
        gun.fill = Levels.AddSprite(Levels.Child(go.transform, "Fill", 0f, 0f), "fill");
        Levels.Rope(lv, new Vector2(-3f, 5.5f), go.GetComponent<Rigidbody2D>(), 10);
        Play(2f);
        Assert.False(Live<Dog>("Ahead").isDie);
        Cut(-3f);
        // Ahead being burned is read as its object no longer being found.
        Until(() => Live<Dog>("Ahead") == null, 3f);
        Assert.False(Live<Dog>("Behind").isDie);
        Assert.True(Live<GunFire>("GunFire").fireFx.activeSelf);
        Wait(2f);
        Assert.False(Live<GunFire>("GunFire").fireFx.activeSelf);
    }

    [Fact]
    public void ThumbHand_strikes_once_then_lets_everyone_pass()
    {
        Levels.Floor(lv, MoveDir.Right);
        GameObject go = Piece("ThumbHand", 0f, F + 0.5f, 1f, 1f);
        go.layer = 0;
        Levels.AddAnimation(go, Levels.Clip("ThumbHand_Attack", 0.5f));
        ThumbHand hand = go.AddComponent<ThumbHand>();
        hand.mask = Obst | (1 << Levels.LayerPlayer);
        hand.distance = 2.5f;
        Dog("Seen", 2.5f, 0f, 0f, true).atkMask = 0;
        // Seen stands at 2.5, exactly hand.distance from the hand at 0. First patrols -2 to 2
        // across the hand and is struck; Later, at speed 3 from -3.5, must pass it alive
        // afterwards.
        Dog("First", -1.2f, -2f, 2f).atkMask = 0;
        Dog later = Dog("Later", -3.5f, -3.5f, 1.5f);
        later.atkMask = 0;
        later.speed = 3f;
        later.delayLoop = 5f;
        Play(2.5f);
        Assert.True(Live<Dog>("First").isDie);
        Assert.False(Live<Dog>("Later").isDie);
        Assert.True(X(Live<Dog>("Later")) > 1f);
        Assert.False(Live<ThumbHand>("ThumbHand").isAttack);
    }

    [Fact]
    public void A_chest_the_lava_breaks_gives_no_bonus()
    {
        Levels.Floor(lv, MoveDir.Right);
        Walker(-1.5f);
        Levels.Chest(lv, 0f, F + 0.3f);
        Levels.AddBody(Levels.Lava(lv, 1f, F + 0.5f, 1.4f, 1f).gameObject, true);
        Play(0f);
        Until(() => Girl.isDie);
        Assert.True(DiedOf("LavaPit"));
        Assert.Equal(0, Sounds("treasury"));
    }

    [Fact]
    public void WaterLake_drowns_a_dog_and_cooled_by_water_lets_the_girl_through_to_the_door()
    {
        Levels.Floor(lv, MoveDir.Right);
        GameObject go = Piece("WaterLake", 0.5f, F + 0.5f, 2.4f, 1f);
        Levels.AddAnimation(go, Levels.Clip("Lava_Idle", 1f), Levels.Clip("Lava_Change", 0.5f));
        go.AddComponent<WaterLake>();
        Dog("Dog", 2.5f, 0f, 3f).atkMask = 0;
        // The drop hangs over the lake at x 0.5 and falls on Cut(0.5).
        Water water = Levels.WaterDrop(lv, 0.5f, 1.5f);
        Levels.Rope(lv, new Vector2(0.5f, 5.5f), water.GetComponent<Rigidbody2D>(), 10);
        Hung(-3f, 1.5f);
        Levels.Door(lv, 3.3f, F + 1f);
        Play();
        // The lake spans x -0.7 to 1.7 (centre 0.5, width 2.4), inside the dog's 0 to 3 patrol, so
        // the dog has already drowned before any cut.
        Assert.True(Find<Dog>().isDie);
        Cut(0.5f);
        Wait(1.5f);
        Assert.Equal(1, Sounds("lava_destroy"));
        Cut(-3f);
        Wait(6f);
        Assert.False(Girl.isDie);
        // The door at 3.3 lies beyond the lake; a Win state shows she crossed the cooled lake and
        // reached it.
        Assert.Equal(GamePlayState.Win, GameManager.Instance.playState);
    }
}
