using UnityEngine;

/// <summary>
/// The "Game" scene (build index 1) as the Unity editor would have saved it: the camera, the walls
/// (layer 8 "Walls"), the bumpers with the paddle button lights, the paddle, the ball, the death zone,
/// the brick spawner, the emitter holder and the scrolling background. The HUD, tutorial hints and
/// the brick holder live under the persistent game manager (Title Screen scene).
/// Game_Manager_Script.OnLevelWasLoaded finds these by tag and name; GameObjectScaling then puts the
/// side walls and bumpers on the screen edges.
/// </summary>
public static class GameScene
{
    const float PaddleY = -4.5f;

    public static void Build()
    {
        TitleScene.MainCamera();
        Walls();
        GameObject leftLight = Bumper("Left_Bumper", -1f);
        GameObject rightLight = Bumper("Right_Bumper", 1f);
        // The button hints that GameObjectScaling puts over the bumpers.
        new GameObject("LeftTut").tag = "LeftTut";
        new GameObject("RightTut").tag = "RightTut";
        Paddle(leftLight, rightLight);
        Ball();

        // Any trigger whose name contains "Death" costs the ball a life.
        GameObject death = new GameObject("DeathZone", typeof(BoxCollider2D));
        death.GetComponent<BoxCollider2D>().isTrigger = true;
        death.transform.position = new Vector3(0f, -7.5f, 0f);
        death.transform.localScale = new Vector3(40f, 1f, 1f);

        // The spawner sits just off the right edge (Brick_Spawner.CheckReverse moves it to ±11.25).
        GameObject spawn = new GameObject("BrickSpawn");
        spawn.tag = "BrickSpawn";
        spawn.transform.position = new Vector3(11.25f, 4f, 0f);
        Brick_Spawner spawner = spawn.AddComponent<Brick_Spawner>();
        spawner.clusterFormations = HostAssets.Clusters.ToArray();
        spawner.brick1 = HostAssets.ThemeSprites["grassBlock"];
        spawner.brick2 = HostAssets.ThemeSprites["skyBlock"];
        spawner.brick3 = HostAssets.ThemeSprites["desertBlock"];
        spawner.Brick = HostAssets.SpawnerPieces["Brick"];
        spawner.Hori = HostAssets.SpawnerPieces["Hori"];
        spawner.Four = HostAssets.SpawnerPieces["Four"];
        spawner.Eight = HostAssets.SpawnerPieces["Eight"];
        spawner.Rocket = HostAssets.SpawnerPieces["Rocket"];
        Wire.Set(spawner, "explosion", HostAssets.BombExplosion);
        Wire.Set(spawner, "cracked", HostAssets.CrackedBreak);

        // ParticlePoolingHandler parents its pooled effects here.
        new GameObject("EmitterManager");

        HostAssets.MakeBackground("Forest");
    }

    /// <summary>
    /// Side walls (tall, so the ball can't leave; GameObjectScaling moves each out by half its
    /// localScale.x) and the top wall, all under "Walls" on layer 8, which Rocket_Brick_Script and
    /// Ball_Behaviour check.
    /// </summary>
    static void Walls()
    {
        GameObject walls = new GameObject("Walls");
        walls.layer = 8;
        Wall(walls, "LeftWall", "LeftWall", new Vector3(-10.74f, 0f, 5f), new Vector3(1f, 30f, 1f));
        Wall(walls, "RightWall", "RightWall", new Vector3(10.74f, 0f, 5f), new Vector3(1f, 30f, 1f));
        Wall(walls, "TopWall", "Untagged", new Vector3(0f, 6.5f, 5f), new Vector3(30f, 1f, 1f));
    }

    static void Wall(GameObject parent, string name, string tag, Vector3 position, Vector3 scale)
    {
        GameObject w = Wire.Child(parent, name, typeof(BoxCollider2D));
        w.tag = tag;
        w.layer = 8;
        w.transform.position = position;
        w.transform.localScale = scale;
    }

    /// <summary>
    /// A bumper in a bottom corner (GameObjectScaling places it by its sprite's bounds): the paddle
    /// stops against its collider. Its child is the paddle button light (Paddle_Movement_Script's
    /// leftlight/rightlight); returns the light.
    /// </summary>
    static GameObject Bumper(string tag, float side)
    {
        Vector2 size = new Vector2(1f, 3f);
        GameObject b = new GameObject(tag, typeof(SpriteRenderer), typeof(BoxCollider2D));
        b.tag = tag;
        b.GetComponent<SpriteRenderer>().sprite = new Sprite("bumper", size);
        b.GetComponent<BoxCollider2D>().size = size;
        b.transform.position = new Vector3(side * (10.24f - size.x / 2), -6f + size.y / 2, 5f);
        GameObject light = Wire.Child(b, side < 0 ? "LeftLight" : "RightLight", typeof(SpriteRenderer));
        light.GetComponent<SpriteRenderer>().sprite = NotPushed;
        return light;
    }

    static readonly Sprite Pushed = new Sprite("buttonPushed", new Vector2(0.8f, 0.8f));
    static readonly Sprite NotPushed = new Sprite("buttonNotPushed", new Vector2(0.8f, 0.8f));

    /// <summary>
    /// The paddle: pushed by forces (no gravity), x scale set every frame to paddle_Size / 10 (0.3),
    /// so the collider and sprite are 6.67 x 1.33 local, 2 x 0.4 in the world.
    /// </summary>
    static void Paddle(GameObject leftLight, GameObject rightLight)
    {
        Vector2 size = new Vector2(2f / 0.3f, 0.4f / 0.3f);
        GameObject paddle = new GameObject("Paddle", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator));
        paddle.tag = "Paddle";
        paddle.transform.position = new Vector3(0f, PaddleY, 0f);
        paddle.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        paddle.GetComponent<BoxCollider2D>().size = size;
        Rigidbody2D body = paddle.GetComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        body.isKinematic = true;
        // Its width for positionHit comes from the first SpriteRenderer in its children.
        Wire.Child(paddle, "PaddleSprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("paddle", size);

        Paddle_Movement_Script move = paddle.AddComponent<Paddle_Movement_Script>();
        move.leftlight = leftLight;
        move.rightlight = rightLight;
        move.Lightning = HostAssets.Lightning;
        move.movingMass = 8f;
        move.stoppingMass = 10f;
        move.pushed = Pushed;
        move.notpushed = NotPushed;
    }

    /// <summary>
    /// The ball, resting on the paddle. Its children are in the order Ball_Behaviour reads them:
    /// 0 sprite (+ Animator), 1 default trail, 2 fire trail, 3 fire emitter (off), 4 and 5 the speed
    /// trails. It sits under a holder because Rocket_Brick_Script reads the parent of whatever
    /// touches a rocket.
    /// </summary>
    static void Ball()
    {
        GameObject holder = new GameObject("Ball Holder");
        GameObject ball = Wire.Child(holder, "Ball", typeof(Rigidbody2D), typeof(CircleCollider2D));
        ball.tag = "Ball";
        ball.transform.position = new Vector3(0f, PaddleY + 0.45f, 0f);
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        body.isKinematic = true;
        CircleCollider2D circle = ball.GetComponent<CircleCollider2D>();
        circle.radius = 0.2f;
        // A fully bouncy, frictionless material: the ball keeps its speed off walls, bricks and paddle.
        circle.sharedMaterial = new PhysicsMaterial2D { name = "Ball Bounce", bounciness = 1f, friction = 0f };

        Wire.Child(ball, "BallSprite", typeof(SpriteRenderer), typeof(Animator))
            .GetComponent<SpriteRenderer>().sprite = new Sprite("ball", new Vector2(0.4f, 0.4f));
        Wire.Child(ball, "DefaultTrail", typeof(TrailRenderer));
        Wire.Child(ball, "FireTrail", typeof(TrailRenderer));
        GameObject fire = Wire.Child(ball, "FireEmitter", typeof(ParticleSystem));
        fire.SetActive(false);
        Wire.Child(ball, "FastTrail", typeof(TrailRenderer));
        Wire.Child(ball, "SlowTrail", typeof(TrailRenderer));

        Ball_Behaviour script = ball.AddComponent<Ball_Behaviour>();
        script.ballSpeed = 8;
        script.defaultSpeed = 8f;
        script.comboMultiplier = 1;
        script.canLaunch = true;
        script.powerUpType = "none";
        script.debris = HostAssets.BrickBreak;
        script.dustEmitter = HostAssets.DustEmitter;
        script.startEmitter = HostAssets.StartEmitter;
        script.deathEmitter = HostAssets.DeathEmitter;
        script.scoreNotifier = HostAssets.ScoreNotifier;
        script.comboEmitter01 = new GameObject("ComboEmitter01", typeof(ParticleSystem));
        Wire.Set(script, "shakeIntensity", 0.025f);
        Wire.Set(script, "shakeintensityCounter", 0.025f);
        Wire.Set(script, "shakeDecay", 0.01f);
    }
}
