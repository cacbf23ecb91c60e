/*
 * Builds small levels in code and plays them through the real menu, to test one kind of piece at a
 * time. LevelTest creates level 1 empty in its constructor. Its helpers add floors, boards, a
 * hanging or walking girl, dogs, guards and trigger pieces to that level. Play then registers the
 * finished level under the path the menu loads and taps play. Because of that, every test must
 * finish building before calling Play. The remaining helpers wait for conditions, find live
 * objects by name, and count entries in the shared log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Places level pieces in level 1, the way a level prefab holds them, and plays it from the menu.
/// </summary>
public abstract class LevelTest : GameTest
{
    /// <summary>
    /// Floor-top height that the other helpers offset their y positions from.
    /// </summary>
    protected const float F = Levels.FloorTop;
    /// <summary>
    /// Layer bitmask (one bit, shifted by the obstacle layer's index), used as an enemy's attack
    /// mask.
    /// </summary>
    protected const int Obst = 1 << Levels.LayerObstances;
    protected readonly Transform lv;

    protected LevelTest() { lv = Levels.NewLevel(1).transform; }

    protected void Play(float wait = 1f)
    {
        // Registering the built level under the level-1 resource path makes btPlay load this
        // level. Pieces added after this call are not part of what was built when play started.
        Resources.Register("Level/easy/Level_1", lv.gameObject);
        Tap("btPlay");
        Wait(wait);
    }

    /// <summary>
    /// A trigger piece with an Animator; with a body, it is a solid box that falls and lies on
    /// boards, its trigger a little wider.
    /// </summary>
    protected GameObject Piece(string name, float x, float y, float w, float h, string tag = "Untagged", bool body = false)
    {
        // The last argument makes the box itself the trigger only when there is no body. With a
        // body, the box is solid and a trigger 0.1 wider and taller is added below it, e.g. 1 x
        // 0.5 becomes 1.1 x 0.6.
        GameObject go = Levels.Box(lv, name, x, y, w, h, Levels.LayerObstances, tag, !body);
        if (body)
        {
            Levels.AddBox(go, w + 0.1f, h + 0.1f, 0f, 0f, true);
            Levels.AddBody(go, false);
        }
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>
    /// The girl standing on the floor: she lands on it and walks its way.
    /// </summary>
    protected Character Walker(float x) { return Levels.Girl(lv, x, F + 0.85f); }

    /// <summary>
    /// A girl at (x, y) whose rigidbody hangs from a rope anchored above her at (x, 5.5).
    /// </summary>
    protected Character Hung(float x, float y = 1f)
    {
        Character girl = Levels.Girl(lv, x, y);
        Levels.Rope(lv, new Vector2(x, 5.5f), girl.GetComponent<Rigidbody2D>(), 10);
        return girl;
    }

    /// <summary>
    /// A two-unit horizontal swipe at y 3.5, centred on x, so it crosses a rope hanging at x
    /// between its 5.5 anchor and a girl hung at 1.
    /// </summary>
    protected static void Cut(float x) { Swipe(x - 1, 3.5f, x + 1, 3.5f); }

    protected Dog Dog(string name, float x, float a, float b, bool still = false)
    {
        // 0.45 above the floor top, so the dog stands on the floor.
        Dog dog = Levels.GuardDog(lv, x, F + 0.45f, a, b);
        dog.name = name;
        dog.isMove = !still;
        // The dog faces toward a when it starts right of a, otherwise right; e.g. x = -3, a = -3
        // gives Right.
        dog.dir = x > a ? Direction.Left : Direction.Right;
        return dog;
    }

    /// <summary>
    /// A standing enemy (soldier, dragon, policeman): a solid 0.6 x 1.2 box on the floor, its
    /// first child the body a dragon's knife starts in.
    /// </summary>
    protected T Guard<T>(string tag, float x, RuntimeAnimatorController ctl = null) where T : BaseEnemy
    {
        // The box has no offset, so placing the centre 0.6 above the floor top (half of the 1.2
        // height) rests its bottom on the floor.
        GameObject go = Levels.Child(lv, tag, x, F + 0.6f);
        go.tag = tag;
        go.layer = Levels.LayerObstances;
        Levels.Child(go.transform, "Body", 0f, 0f);
        Levels.AddBox(go, 0.6f, 1.2f, 0f, 0f, false);
        Levels.AddBody(go, false);
        go.AddComponent<Animator>().runtimeAnimatorController = ctl;
        GameObject fx = Levels.Fx(go.transform, "fxDie");
        T e = go.AddComponent<T>();
        e.fxDie = fx;
        e.speed = 1f;
        e.delayLoop = 0.5f;
        e.atkMask = Obst;
        return e;
    }

    protected static T Live<T>(string name) where T : Component
    {
        // Returns null when no live object has the name, which tests use to show that a piece was
        // destroyed.
        return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    /// <summary>
    /// Runs frames until cond holds (at most max seconds) and returns the time.
    /// </summary>
    protected static float Until(System.Func<bool> cond, float max = 10f)
    {
        // Steps 1/60 s at a time. The assert after the loop fails the test if cond is still false
        // at max, rather than returning silently.
        float end = Time.time + max;
        while (!cond() && Time.time < end) Wait(1f / 60);
        Assert.True(cond());
        return Time.time;
    }

    protected static Character Girl { get { return Find<Character>(); } }

    protected static float X(Component c) { return c.transform.position.x; }

    /// <summary>
    /// Counts played sounds, which the log records as "♪ " plus the clip name.
    /// </summary>
    protected int Sounds(string clip) { return log.Count(l => l == "♪ " + clip); }

    /// <summary>
    /// Matches death reasons logged with the suffix "_die_because_" plus the cause, e.g. LavaPit.
    /// </summary>
    protected bool DiedOf(string cause) { return log.Any(l => l.EndsWith("_die_because_" + cause)); }
}

public class LevelPieceTests : LevelTest
{
    [Fact]
    public void Swipe_beside_a_rope_cuts_nothing_across_it_cuts_and_the_hand_moves_on()
    {
        // The floor's direction sets which way a landed girl walks.
        Levels.Floor(lv, MoveDir.Right);
        Hung(-3f);
        // Hand 0 belongs to the girl's rope and hand 1 to the water drop's rope, so the test can
        // check that only the cut rope's hand is removed.
        Levels.Hand(lv, lv.GetComponentInChildren<Rope2D>(), 0);
        Water water = Levels.WaterDrop(lv, 2f, 1f);
        Rope2D waterRope = Levels.Rope(lv, new Vector2(2f, 5.5f), water.GetComponent<Rigidbody2D>(), 10);
        Levels.Hand(lv, waterRope, 1);
        Play();
        // Runs from -2.5 to 1.5: right of the girl's rope at -3 and left of the water's rope at 2,
        // so it crosses neither.
        Swipe(-2.5f, 3.5f, 1.5f, 3.5f);
        Wait(1);
        // Still at her hang height of 1, within one decimal place.
        Assert.Equal(1f, Girl.transform.position.y, 1);
        Assert.Equal(0, Sounds("cut_rope"));
        Assert.True(Live<HanTut>("HanTut_0").gameObject.activeSelf);
        Cut(-3f);
        Wait(0.5f);
        Assert.True(Girl.transform.position.y < 0f);
        // The cut removes the girl's hand, while the water rope's hand stays.
        Assert.Null(Live<HanTut>("HanTut_0"));
        Assert.NotNull(Live<HanTut>("HanTut_1"));
        Assert.Equal(1, Sounds("cut_rope"));
    }

    [Fact]
    public void Girl_walks_while_her_probes_find_ground_and_stops_over_a_gap()
    {
        // Both boards sit 1.5 below the floor top with height 3; their x positions and widths
        // leave open ground between them.
        Levels.Board(lv, "Left", -3f, F - 1.5f, 3f, 3f, MoveDir.Right);
        Levels.Board(lv, "Right", 2.5f, F - 1.5f, 4f, 3f, MoveDir.Right);
        Walker(-3.5f);
        // Waits no time, so isMoving can be checked at the first frame of play.
        Play(0f);
        Assert.True(Girl.isMoving);
        Assert.False(Girl.isFaild);
        Wait(2f);
        // The girl has fallen into the gap and is marked failed, stopped between -1.1 and -0.5 and
        // well below the floor.
        Assert.True(Girl.isFaild);
        Assert.InRange(X(Girl), -1.1f, -0.5f);
        Assert.True(Girl.transform.position.y < F - 3f);
    }

    [Fact]
    public void Background_picks_sprite_and_music_by_level_and_turns_the_floor()
    {
        PrefsUtils.CurrentLevel = 7;
        Start();
        Background bg = Levels.Backdrop(lv, Levels.Floor(lv, MoveDir.Right));
        // Overrides the floor's Right direction, so the girl walks left (x below -1).
        bg.charMoveDir = MoveDir.Left;
        Walker(0f);
        Resources.Register("Level/easy/Level_7", lv.gameObject);
        Tap("btPlay");
        Wait(1);
        // Level 7 selects the bg_3 sprite, and its music plays under the same name.
        Assert.Equal("bg_3", Find<Background>().GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("♪ bg_3", log);
        Assert.True(X(Girl) < -1f);
    }

    [Fact]
    public void Cage_breaks_on_the_ground_and_the_girl_walks_out()
    {
        Levels.Floor(lv, MoveDir.Right);
        Character girl = Hung(-1f);
        GameObject cage = Levels.Child(girl.transform, "Cage", 0f, 0f);
        // A trigger box larger than the girl, carried down with her as her child.
        Levels.AddBox(cage, 1.2f, 2f, 0f, 0f, true);
        Levels.AddSprite(cage, "cage");
        cage.AddComponent<Cage>().fxDes = Levels.Fx(cage.transform, "fxDes");
        girl.cage = cage;
        Play();
        Assert.NotNull(Find<Cage>());
        Cut(-1f);
        Wait(2f);
        Assert.Null(Find<Cage>());
        Assert.Equal(1, Sounds("cage_destroy"));
        // After the cage breaks she walks right along the floor.
        Assert.True(X(Girl) > 0f);
    }

    /// <summary>
    /// Waits for the first upward kick (vertical speed above 1), then one second, and returns where
    /// the body is then.
    /// </summary>
    Vector3 Launch(Rigidbody2D rb)
    {
        Until(() => rb.velocity.y > 1f);
        Wait(1f);
        return rb.transform.position;
    }

    [Fact]
    public void Springs_launch_the_girl_to_its_target_in_one_second()
    {
        Levels.Floor(lv, MoveDir.Right);
        Walker(-3f);
        GameObject go = Piece("Springs", 1f, F + 0.25f, 1f, 0.5f, "Springs");
        Levels.Child(go.transform, "Pad", 0f, 0.25f);
        Springs spring = go.AddComponent<Springs>();
        // target2 is set only so the girl's walk toward target can be checked; the assert expects
        // target after one second.
        spring.target = new Vector3(3.5f, -2f);
        spring.target2 = new Vector3(-3f, -2f);
        Play();
        Vector3 p = Launch(Girl.GetComponent<Rigidbody2D>());
        Assert.Equal(3.5f, p.x, 0.25f);
        Assert.Equal(-2f, p.y, 0.25f);
    }

    [Fact]
    public void SpringsTrap_launches_a_dog_to_its_target()
    {
        Levels.Floor(lv, MoveDir.Right);
        Dog("Dog", -3f, -3f, 3f);
        GameObject go = Piece("SpringsTrap", 1f, F + 0.25f, 1f, 0.5f, "Springs");
        Levels.Child(go.transform, "Pad", 0f, 0.25f);
        SpringsTrap trap = go.AddComponent<SpringsTrap>();
        // The dog walks from -3 toward 3 and meets the trap at x 1.
        trap.target = new Vector3(3.5f, -1f);
        Play();
        Vector3 p = Launch(Find<Dog>().GetComponent<Rigidbody2D>());
        Assert.Equal(3.5f, p.x, 0.25f);
        Assert.Equal(-1f, p.y, 0.25f);
    }

    [Fact]
    public void SpinningTable_HeadRotation_and_Balloons_harm_no_one()
    {
        Levels.Floor(lv, MoveDir.Right);
        Walker(-3.5f);
        Piece("SpinningTable", -2f, F + 0.5f, 0.8f, 1f).AddComponent<SpinningTable>();
        Piece("HeadRotation", -0.5f, F + 0.5f, 0.8f, 1f).AddComponent<HeadRotation>();
        Piece("Balloons", 1f, F + 0.5f, 0.8f, 1f, "Balloons").AddComponent<Balloons>();
        Play();
        Wait(1.5f);
        Assert.False(Girl.isDie);
        // She walked from -3.5 past all three pieces (the last at x 1) and is still alive.
        Assert.True(X(Girl) > 1.8f);
    }

    [Fact]
    public void MovingPlatform_waits_its_delay_then_loops_along_its_path()
    {
        Levels.Floor(lv, MoveDir.Right);
        // A ground-layer, non-trigger box tagged Chipboard, starting at x -2.
        GameObject go = Levels.Box(lv, "Platform", -2f, 0f, 1.5f, 0.3f, Levels.LayerGround, "Chipboard", false);
        MovingPlatform mp = go.AddComponent<MovingPlatform>();
        mp.autoStart = true;
        mp.startDelay = 1f;
        mp.duration = 1f;
        // A single point at x 2, so one loop covers 4 units in 1 s at linear speed.
        mp.path = new[] { new Vector3(2f, 0f, 0f) };
        mp.ease = DG.Tweening.Ease.Linear;
        mp.loopType = DG.Tweening.LoopType.Restart;
        float click = Time.time;
        Play(0.5f);
        Transform t = Live<Transform>("Platform");
        Assert.Equal(-2f, t.position.x);
        // The platform stays at -2 through its 1 s start delay, so movement begins 1 to 1.5 s
        // after the click.
        float start = Until(() => t.position.x > -1.99f);
        Assert.InRange(start - click, 1f, 1.5f);
        Wait(0.75f);
        // Trace: 0.75 s into the loop at 4 units/s gives -2 + 3 = 1.
        Assert.Equal(1f, t.position.x, 0.1f);
        Wait(0.5f);
        // Restart: the loop ends at x 2 after 1 s, jumps back to -2, and 0.25 s later is at -2 + 1
        // = -1.
        Assert.Equal(-1f, t.position.x, 0.1f);
    }
}
