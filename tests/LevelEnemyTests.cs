/*
 * Plays small hand-built levels against the enemy scripts (dog, policeman, soldier and dragon) and
 * checks their movement, timing, kills and sounds. Each test lays a floor, places enemies through
 * the base class's builders, starts play, then steps time with Wait or Until and reads positions,
 * death flags, found objects and counted sounds. Shooter gives a soldier or dragon a shot prefab
 * carrying a Bullet, a range and an animator event, so the moment it fires can be measured.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEnemyTests : LevelTest
{
    /// <summary>
    /// A soldier or dragon whose animator fires Shoot 0.3 s into its attack clip (State 2).
    /// </summary>
    T Shooter<T>(string tag, float x, float range) where T : BaseEnemy
    {
        RuntimeAnimatorController ctl = new RuntimeAnimatorController();
        ctl.AddEvent("State", 2, Levels.Clip(tag + "_Attack", 0.6f), "Shoot", 0.3f);
        T e = Guard<T>(tag, x, ctl);
        GameObject shot = Engine.NewPrefab("Shot");
        Levels.AddBox(shot, 0.4f, 0.4f, 0f, 0f, true);
        shot.AddComponent<Bullet>();
        // Soldier and Dragon take their projectile through different fields (shootBull and knife),
        // so each type test sets whichever applies; any other BaseEnemy gets only the animator.
        if (e is Soldier s) { s.distance = range; s.bullSpeed = 7f; s.shootBull = shot; }
        if (e is Dragon d) { d.distance = range; d.bullSpeed = 7f; d.knife = shot; }
        return e;
    }

    [Fact]
    public void Patrol_turns_at_each_end_after_delayLoop()
    {
        Levels.Floor(lv, MoveDir.Right);
        Dog dog = Dog("Dog", 0f, -1f, 1f);
        dog.atkMask = 0;
        dog.speed = 4f;
        Play(0f);
        Dog live = null;
        // Positions are read from the Dog found in play, not from the one configured above.
        Until(() => (live = Find<Dog>()) != null);
        List<float> xs = new List<float>();
        // 240 samples at 1/60 s cover the four seconds the comment below reasons about.
        for (int i = 0; i < 240; i++) { xs.Add(X(live)); Wait(1f / 60); }
        Assert.Equal(1f, xs.Max(), 2);
        Assert.Equal(-1f, xs.Min(), 2);
        // Legs keep their pace whatever the height (2 units at speed 4: half a second), so in four
        // seconds each end is reached twice and held for delayLoop (0.5 s) each time.
        Assert.InRange(xs.Count(v => v > 0.995f), 55, 66);
        // Two holds of 0.5 s at 60 samples a second give 60 samples at each end; 55 to 66 allows a
        // few frames either way.
        Assert.InRange(xs.Count(v => v < -0.995f), 55, 66);
    }

    [Fact]
    public void Dog_eats_a_bone_on_the_ground_then_lets_the_girl_pass()
    {
        Levels.Floor(lv, MoveDir.Right);
        Dog("Dog", -1f, -1f, 3f);
        Levels.DogBone(lv, 1f, F + 0.35f);
        Hung(-3.5f);
        Play(3f);
        Assert.Null(Find<Bone>());
        Assert.True(Find<Dog>().isRecreative);
        Assert.Equal(1, Sounds("dog_love"));
        // The girl is cut down only after the dog has eaten, so she meets a dog that is already
        // isRecreative.
        Cut(-3.5f);
        Wait(4f);
        Assert.False(Girl.isDie);
        // Being half a unit past the dog shows she walked by it rather than being stopped.
        Assert.True(X(Girl) > X(Find<Dog>()) + 0.5f);
    }

    [Fact]
    public void PoliceMan_stops_at_a_dog_catches_it_and_after_a_second_moves_on()
    {
        Levels.Floor(lv, MoveDir.Right);
        PoliceMan police = Guard<PoliceMan>("PoliceMan", -3f);
        police.isMove = true;
        police.a = -3.5f;
        police.b = 3.5f;
        police.dir = Direction.Right;
        Dog("Dog", 1f, 0f, 0f, true).atkMask = 0;
        Play(0f);
        // The policeman's x at the moment the dog reads isCatch is taken as its stop point.
        Until(() => Find<Dog>() != null && Find<Dog>().isCatch);
        float stop = X(Find<PoliceMan>());
        Wait(0.9f);
        // 0.9 s later it must still match the stop point to two decimals, short of the one-second
        // pause in the test's name.
        Assert.Equal(stop, X(Find<PoliceMan>()), 2);
        Wait(2.5f);
        // By 3.4 s after the catch it must have moved more than 0.3 below the stop point in x.
        Assert.True(X(Find<PoliceMan>()) < stop - 0.3f);
        Assert.False(Find<Dog>().isDie);
    }

    [Fact]
    public void Soldier_shoots_on_its_attack_event_and_the_bullet_goes_when_its_tween_ends()
    {
        Levels.Floor(lv, MoveDir.Right);
        Shooter<Soldier>("Soldier", -4f, 9f).isMove = false;
        Dog("Dog", 4.6f, 0f, 0f, true).atkMask = 0;
        Play(0f);
        Until(() => Find<Soldier>() != null);
        Animator an = Find<Soldier>().animator;
        // Waiting for State 0 first makes the next change to 2 the start of a fresh attack, so aim
        // marks the clip's start.
        Until(() => an.GetInteger("State") == 0);
        float aim = Until(() => an.GetInteger("State") == 2);
        Assert.Null(Find<Bullet>());
        float shot = Until(() => Find<Bullet>() != null);
        Assert.Equal(0.3f, shot - aim, 1);
        Bullet bullet = Find<Bullet>();
        float last = 0f;
        float gone = Until(() => { if (bullet != null) last = X(bullet); return bullet == null; });
        // 1 s at bullSpeed 7 is 7 units, which takes a shot from the soldier at -4 to about 3, the
        // last x checked below.
        Assert.Equal(1f, gone - shot, 1);
        Assert.Equal(3f, last, 0.2f);
        Assert.False(Find<Dog>().isDie);
        Assert.Equal(2, Sounds("solider_shoot"));
    }

    [Fact]
    public void Girl_hidden_in_an_InvisibleBox_is_spared_by_a_dog_and_a_bullet_that_kills_the_dog()
    {
        Levels.Floor(lv, MoveDir.Right).isCheckCharrDir = false;
        Shooter<Soldier>("Soldier", -4f, 4f).isMove = false;
        GameObject box = Piece("InvisibleBox", -2.5f, F + 0.8f, 1f, 1.6f, "Untagged", true);
        box.layer = 0;
        box.AddComponent<InvisibleBox>();
        Hung(-2.5f);
        Dog("Dog", 4f, -1f, 4f);
        Play();
        Cut(-2.5f);
        Until(() => Find<Dog>().isDie, 15f);
        Wait(0.1f);
        Assert.True(Girl.isInvisible);
        Assert.False(Girl.isDie);
        Assert.Null(Find<Bullet>());
        // She ends at the box's x to two decimals, inside it.
        Assert.Equal(X(Girl), X(Find<InvisibleBox>()), 2);
    }

    [Fact]
    public void Dragon_kills_a_dog_with_its_knife()
    {
        Levels.Floor(lv, MoveDir.Right);
        Shooter<Dragon>("Boss", -3f, 4f).isMove = false;
        Dog("Dog", 0f, 0f, 0f, true).atkMask = 0;
        Play(2f);
        Assert.True(Find<Dog>().isDie);
        // The knife carries a Bullet component, so no Bullet found means the knife was removed
        // after the hit.
        Assert.Null(Find<Bullet>());
        Assert.Equal(1, Sounds("dragon_atk"));
    }
}
