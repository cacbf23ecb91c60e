// The three level prefabs of the easy mode, built the way a Unity level prefab holds its pieces.
// The floor's top is at y = -4.5 in every level; every rope is a vertical line of points 0.4 apart.
// Level 1 (tutorial): the girl's rope hangs at x = -1 from y = 5 down to her at y = 1.
//   Cut it: swipe -2 3 2 3.
// Level 2 (lava and water): the girl's rope at x = -3 (y 5.5 down to 1.5); the water's rope at
//   x = 0.5 (y 5.5 down to 1.5), above the lava pit (x -0.7 to 1.7).
//   Water: swipe -0.5 3.5 1.5 3.5. Girl: swipe -4.2 3.5 -2 3.5.
// Level 3 (dog and bone): the girl's rope at x = -3.3 (y 5.5 down to 1.5); the bone's rope at
//   x = 1 (y 5.5 down to 1.5), above the dog's patrol (x -0.5 to 1.5).
//   Bone: swipe 0 3.5 2 3.5. Girl: swipe -4.2 3.5 -2.4 3.5.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public static class Levels
{
    public const int LayerGround = 8;
    public const int LayerWall = 9;
    public const int LayerPlayer = 10;
    public const int LayerObstances = 11;
    public const int LayerDoor = 12;
    public const int LayerBone = 13;

    public const float FloorTop = -4.5f;

    public static void Register()
    {
        RegisterLevel(1, BuildLevel1());
        RegisterLevel(2, BuildLevel2());
        RegisterLevel(3, BuildLevel3());
    }

    static void RegisterLevel(int n, GameObject level)
    {
        Resources.Register("Level/easy/Level_" + n, level);
        Resources.Register("Level/Level_" + n, level);
    }

    static GameObject BuildLevel1()
    {
        GameObject level = NewLevel(1);
        Transform t = level.transform;
        Chipboard floor = Floor(t, MoveDir.Right);
        Backdrop(t, floor);
        Character girl = Girl(t, -1f, 1f);
        Rope2D rope = Rope(t, new Vector2(-1f, 5f), girl.GetComponent<Rigidbody2D>(), 10);
        Hand(t, rope, 0);
        Door(t, 3f, FloorTop + 1f);
        return level;
    }

    static GameObject BuildLevel2()
    {
        GameObject level = NewLevel(2);
        Transform t = level.transform;
        // The floor runs on under the lava pit (x -0.7 to 1.7), without its trigger band there.
        Chipboard floor = Board(t, "Floor", 0f, FloorTop - 1.5f, 9f, 3f, MoveDir.Right, -0.7f, 1.7f);
        Backdrop(t, floor);
        Lava(t, 0.5f, FloorTop + 0.5f, 2.4f, 1f);
        Water water = WaterDrop(t, 0.5f, 1.5f);
        Rope2D waterRope = Rope(t, new Vector2(0.5f, 5.5f), water.GetComponent<Rigidbody2D>(), 10);
        Character girl = Girl(t, -3f, 1.5f);
        Rope2D girlRope = Rope(t, new Vector2(-3f, 5.5f), girl.GetComponent<Rigidbody2D>(), 10);
        Hand(t, waterRope, 0);
        Hand(t, girlRope, 1);
        Door(t, 3.3f, FloorTop + 1f);
        return level;
    }

    static GameObject BuildLevel3()
    {
        GameObject level = NewLevel(3);
        Transform t = level.transform;
        Chipboard floor = Floor(t, MoveDir.Right);
        Backdrop(t, floor);
        // Starts 0.3 above the floor's trigger band and drops onto it, so the board's CheckUnForce
        // call comes after its Start has set the patrol tween going.
        GuardDog(t, 0f, FloorTop + 0.7f, -0.5f, 1.5f);
        Bone bone = DogBone(t, 1f, 1.5f);
        Rope2D boneRope = Rope(t, new Vector2(1f, 5.5f), bone.GetComponent<Rigidbody2D>(), 10);
        Character girl = Girl(t, -3.3f, 1.5f);
        Rope2D girlRope = Rope(t, new Vector2(-3.3f, 5.5f), girl.GetComponent<Rigidbody2D>(), 10);
        Hand(t, boneRope, 0);
        Hand(t, girlRope, 1);
        Chest(t, 2.2f, FloorTop + 0.3f);
        Board(t, "GiftBoard", 2.8f, 3f, 1.6f, 0.4f, MoveDir.None);
        SkinGift(t, 2.8f, 3.8f);
        Door(t, 3.6f, FloorTop + 1f);
        return level;
    }

    // ----- Builders -----

    public static GameObject NewLevel(int n)
    {
        return Engine.NewPrefab("Level_" + n);
    }

    /// <summary>
    /// An empty child at local (x, y): it joins its parent before any component is added.
    /// </summary>
    public static GameObject Child(Transform parent, string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// An inactive child, for the effects the pieces switch on.
    /// </summary>
    public static GameObject Fx(Transform parent, string name)
    {
        GameObject go = Child(parent, name, 0f, 0f);
        go.SetActive(false);
        return go;
    }

    public static BoxCollider2D AddBox(GameObject go, float w, float h, float offsetX, float offsetY, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.offset = new Vector2(offsetX, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A child with one box collider on the given layer and tag.
    /// </summary>
    public static GameObject Box(Transform parent, string name, float x, float y, float w, float h, int layer, string tag, bool trigger)
    {
        GameObject go = Child(parent, name, x, y);
        go.layer = layer;
        go.tag = tag;
        AddBox(go, w, h, 0f, 0f, trigger);
        return go;
    }

    public static Rigidbody2D AddBody(GameObject go, bool kinematic)
    {
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = kinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        rb.gravityScale = 1f;
        return rb;
    }

    public static AnimationClip Clip(string name, float length)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        return clip;
    }

    /// <summary>
    /// A legacy Animation whose default clip is the first one.
    /// </summary>
    public static Animation AddAnimation(GameObject go, params AnimationClip[] clips)
    {
        Animation anim = go.AddComponent<Animation>();
        foreach (AnimationClip clip in clips)
        {
            anim.AddClip(clip, clip.name);
        }
        if (clips.Length > 0)
        {
            anim.clip = clips[0];
        }
        return anim;
    }

    public static SpriteRenderer AddSprite(GameObject go, string sprite)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Sprite.Placeholder(sprite);
        return sr;
    }

    /// <summary>
    /// The girl: a solid 0.8 x 1.6 box on a dynamic body, walking at 2 units a second.
    /// </summary>
    public static Character Girl(Transform parent, float x, float y)
    {
        GameObject go = Child(parent, "Girl", x, y);
        go.tag = "Player";
        go.layer = LayerPlayer;
        AddBox(go, 0.8f, 1.6f, 0f, 0f, false);
        AddBody(go, false);
        go.AddComponent<Animator>();
        GameObject fxDie = Fx(go.transform, "fxDie");
        Character character = go.AddComponent<Character>();
        character.speed = 2;
        character.fxDie = fxDie;
        character.dir = MoveDir.Right;
        return character;
    }

    /// <summary>
    /// A rope from anchor straight to the target's position: Point_0 (kinematic) at the anchor,
    /// then points - 1 more evenly spaced, each point's joint holding it to the next body down and
    /// the last one's to the target.
    /// </summary>
    public static Rope2D Rope(Transform parent, Vector2 anchor, Rigidbody2D target, int points)
    {
        GameObject go = Child(parent, "Rope_" + target.name, anchor.x, anchor.y);
        Vector2 end = target.transform.position;
        Vector2 step = (end - anchor) / points;
        float length = step.magnitude;

        GameObject line = Child(go.transform, "Line", 0f, 0f);
        LineRenderer lr = line.AddComponent<LineRenderer>();
        Material mat = new Material();
        mat.name = "rope";
        lr.material = mat;
        lr.startWidth = lr.endWidth = 0.1f;

        List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        for (int i = 0; i < points; i++)
        {
            Vector2 p = step * i;
            GameObject point = Child(go.transform, "Point_" + i, p.x, p.y);
            point.tag = "rope2D";
            AddBox(point, 0.3f, length, 0f, 0f, false);
            bodies.Add(AddBody(point, i == 0));
        }
        bodies.Add(target);
        for (int i = 0; i < points; i++)
        {
            DistanceJoint2D joint = bodies[i].gameObject.AddComponent<DistanceJoint2D>();
            joint.connectedBody = bodies[i + 1];
            joint.distance = length;
        }

        Rope2D rope = go.AddComponent<Rope2D>();
        rope.target = target.transform;
        rope.renderers = new List<LineRenderer> { lr };
        rope.mat = mat;
        rope.cutEven = new UnityEvent();
        return rope;
    }

    /// <summary>
    /// The tutorial hand over the middle of a rope; hands show one at a time by order.
    /// </summary>
    public static HanTut Hand(Transform parent, Rope2D rope, int order)
    {
        Vector3 top = rope.transform.position;
        Vector3 bottom = rope.target.position;
        Vector3 mid = (top + bottom) / 2f;
        GameObject go = Child(parent, "HanTut_" + order, mid.x - parent.position.x, mid.y - parent.position.y);
        AddSprite(go, "hand");
        HanTut hand = go.AddComponent<HanTut>();
        hand.line = rope;
        hand.order = order;
        return hand;
    }

    /// <summary>
    /// A Chipboard on the Ground layer: a solid w x h box, and a trigger band from 0.1 below its top
    /// to 0.2 above, so a body resting on it is inside the trigger. dir is where the girl goes on it.
    /// </summary>
    public static Chipboard Board(Transform parent, string name, float x, float y, float w, float h, MoveDir dir)
    {
        return Board(parent, name, x, y, w, h, dir, 0f, 0f);
    }

    /// <summary>
    /// A board whose trigger band leaves out x from gapFrom to gapTo (the parent's x), where a
    /// piece lying on the board takes the band's place (a lava pit: water falling into it must
    /// meet the lava, not the board).
    /// </summary>
    public static Chipboard Board(Transform parent, string name, float x, float y, float w, float h, MoveDir dir, float gapFrom, float gapTo)
    {
        GameObject go = Child(parent, name, x, y);
        go.layer = LayerGround;
        go.tag = "Chipboard";
        AddBox(go, w, h, 0f, 0f, false);
        float left = x - w / 2f;
        float right = x + w / 2f;
        if (gapTo > gapFrom)
        {
            Band(go, x, h, left, Mathf.Min(gapFrom, right));
            Band(go, x, h, Mathf.Max(gapTo, left), right);
        }
        else
        {
            Band(go, x, h, left, right);
        }
        Chipboard board = go.AddComponent<Chipboard>();
        board.charMoveDir = dir;
        return board;
    }

    static void Band(GameObject board, float x, float h, float from, float to)
    {
        if (to > from)
        {
            AddBox(board, to - from, 0.3f, (from + to) / 2f - x, h / 2f + 0.05f, true);
        }
    }

    /// <summary>
    /// The floor across the whole view, its top at FloorTop.
    /// </summary>
    public static Chipboard Floor(Transform parent, MoveDir dir)
    {
        return Board(parent, "Floor", 0f, FloorTop - 1.5f, 9f, 3f, dir);
    }

    /// <summary>
    /// The exit door: a 1.2 x 2 trigger on the Door layer (stand it with y one above the floor), its
    /// default clip opening it in 0.5 s.
    /// </summary>
    public static ExitDoor Door(Transform parent, float x, float y)
    {
        GameObject go = Child(parent, "ExitDoor", x, y);
        go.layer = LayerDoor;
        AddBox(go, 1.2f, 2f, 0f, 0f, true);
        AddAnimation(go, Clip("Door_Open", 0.5f), Clip("Door_Close", 0.5f));
        ExitDoor door = go.AddComponent<ExitDoor>();
        door.sp = new SpriteRenderer[0];
        return door;
    }

    /// <summary>
    /// A lava pit: a w x h trigger off the Ground layer, to lie on a floor.
    /// </summary>
    public static LavaPit Lava(Transform parent, float x, float y, float w, float h)
    {
        GameObject go = Child(parent, "LavaPit", x, y);
        go.layer = LayerObstances;
        AddBox(go, w, h, 0f, 0f, true);
        AddAnimation(go, Clip("Lava_Change", 0.5f));
        return go.AddComponent<LavaPit>();
    }

    /// <summary>
    /// A water drop: a solid 0.6 box on a dynamic body, its sprite in a child.
    /// </summary>
    public static Water WaterDrop(Transform parent, float x, float y)
    {
        GameObject go = Child(parent, "Water", x, y);
        go.tag = "Water";
        AddBox(go, 0.6f, 0.6f, 0f, 0f, false);
        AddBody(go, false);
        AddSprite(Child(go.transform, "Sprite", 0f, 0f), "water");
        GameObject fx = Fx(go.transform, "fxDestroy");
        Water water = go.AddComponent<Water>();
        water.fxDestroy = fx;
        return water;
    }

    /// <summary>
    /// A dog patrolling between x = a and x = b: a solid 1.2 x 0.8 box and a wider trigger to bite
    /// with, on a dynamic body; it sees the girl and bones 3 units either way.
    /// </summary>
    public static Dog GuardDog(Transform parent, float x, float y, float a, float b)
    {
        GameObject go = Child(parent, "Dog", x, y);
        go.tag = "Dog";
        go.layer = LayerObstances;
        AddBox(go, 1.2f, 0.8f, 0f, 0f, false);
        AddBox(go, 1.4f, 0.8f, 0f, 0f, true);
        AddBody(go, false);
        go.AddComponent<Animator>();
        GameObject fxDie = Fx(go.transform, "fxDie");
        Dog dog = go.AddComponent<Dog>();
        dog.isMove = true;
        dog.autoGenPos = false;
        dog.dir = Direction.Right;
        dog.a = a;
        dog.b = b;
        dog.speed = 1f;
        dog.delayLoop = 0.5f;
        dog.ease = Ease.Linear;
        dog.atkMask = 1 << LayerPlayer;
        dog.mMask = (1 << LayerWall) | (1 << LayerGround);
        dog.distance = 3f;
        dog.speedAttack = 4f;
        dog.fxDie = fxDie;
        return dog;
    }

    /// <summary>
    /// A bone: a solid 0.8 x 0.6 box on a dynamic body, on the Bone layer.
    /// </summary>
    public static Bone DogBone(Transform parent, float x, float y)
    {
        GameObject go = Child(parent, "Bone", x, y);
        go.tag = "Bone";
        go.layer = LayerBone;
        AddBox(go, 0.8f, 0.6f, 0f, 0f, false);
        AddBody(go, false);
        go.AddComponent<Animator>();
        return go.AddComponent<Bone>();
    }

    /// <summary>
    /// A gold chest: a 0.8 x 0.6 trigger; stand it with y 0.3 above the floor.
    /// </summary>
    public static GoldTreasury Chest(Transform parent, float x, float y)
    {
        GameObject go = Child(parent, "GoldTreasury", x, y);
        go.tag = "Bouns";
        AddBox(go, 0.8f, 0.6f, 0f, 0f, true);
        go.AddComponent<Animator>();
        GameObject fx = Fx(go.transform, "fxDes");
        GoldTreasury chest = go.AddComponent<GoldTreasury>();
        chest.fxDes = fx;
        return chest;
    }

    /// <summary>
    /// A skin gift: a solid 0.8 box on a dynamic body, to drop onto a board; its "Gift" child shows
    /// when it flies off.
    /// </summary>
    public static SkinChar SkinGift(Transform parent, float x, float y)
    {
        GameObject go = Child(parent, "SkinChar", x, y);
        AddBox(go, 0.8f, 0.8f, 0f, 0f, false);
        AddBody(go, false);
        AddSprite(Child(go.transform, "Sprite", 0f, 0f), "skin_gift");
        GameObject gift = Child(go.transform, "Gift", 0f, 0f);
        AddSprite(gift, "gift_box");
        gift.SetActive(false);
        return go.AddComponent<SkinChar>();
    }

    /// <summary>
    /// The background: three sprites by level, and the floor it may redirect.
    /// </summary>
    public static Background Backdrop(Transform parent, Chipboard bottom)
    {
        GameObject go = Child(parent, "Background", 0f, 0f);
        AddSprite(go, "bg_1");
        Background background = go.AddComponent<Background>();
        background.bg = new[] { Sprite.Placeholder("bg_1"), Sprite.Placeholder("bg_2"), Sprite.Placeholder("bg_3") };
        background.charMoveDir = MoveDir.None;
        // A private serialized field, which the inspector would fill.
        StartUi.Set(background, "bottom", bottom);
        return background;
    }
}
