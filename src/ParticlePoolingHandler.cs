/*
 * Keeps fixed pools of particle and notifier objects that are made once, parked off screen and
 * inactive, and handed out on request. spawnObjects must run before any other member, because
 * every getter, recolour and shutdown call reads the arrays and single fields it fills. An
 * object's active flag is its only in-use marker. Getters return an inactive object without
 * activating it. The turn-off methods make objects free again, either at once, after a coroutine
 * timer, or all together. The brick-break pool's particle materials can be switched between two
 * theme sets.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;



public static class ParticlePoolingHandler
{
    /// <summary>
    /// Single-instance emitters: each one is either free (inactive) or busy, with no queue behind
    /// it, so a second request while it plays gets null.
    /// </summary>
    static GameObject uiEmitter;
    static GameObject deathEmitter;
    static GameObject speedUpEmitter;
    static GameObject slowDownEmitter;
    static GameObject resetSpeedEmitter;
    /// <summary>
    /// Pool sizes are fixed here. At most eight score and eight combo notifiers, seven brick and
    /// seven cracked breaks, three combo, three smoke and two explosion emitters can be visible at
    /// once. A request beyond that gets null from its getter.
    /// </summary>
    static GameObject[] scoreNotifier = new GameObject[8];
    static GameObject[] comboNotifier = new GameObject[8];
    static GameObject[] brickBreaks = new GameObject[7];
    static GameObject[] comboEmitters = new GameObject[3];
    static GameObject[] smokeEmitters = new GameObject[3];
    static GameObject[] explosion = new GameObject[2];
    static GameObject[] crackedBreaks = new GameObject[7];
    /// <summary>
    /// Computed once, when the class's static fields are initialised, from whichever camera is
    /// Camera.main at that moment. The result is a point five pixels left of the screen's
    /// bottom-left corner, so parked objects sit just out of view. A main camera must exist by
    /// then.
    /// </summary>
    static Vector3 offScreenPosition = Camera.main.ScreenToWorldPoint(new Vector3(-5, 0, 0));


    /// <summary>
    /// Creates every pooled and single object through the game manager, parks it off screen under
    /// emitterManager and deactivates it so it counts as free. Running it again assigns new
    /// instances to the arrays, and the objects made before are no longer reached by this class.
    /// </summary>
    public static void spawnObjects()
    {
        for (int i = 0; i < brickBreaks.Length; i++)
        {
            brickBreaks[i] = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.brickBreak);
            brickBreaks[i].transform.position = offScreenPosition;
            brickBreaks[i].transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
            brickBreaks[i].SetActive(false);
        }

        for (int i = 0; i < crackedBreaks.Length; i++)
        {
            crackedBreaks[i] = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.crackedBrickBreak);
            crackedBreaks[i].transform.position = offScreenPosition;
            crackedBreaks[i].transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
            crackedBreaks[i].SetActive(false);
        }

        for (int i = 0; i < scoreNotifier.Length; i++)
        {
            scoreNotifier[i] = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.scoreNotifier);
            // Score and combo notifiers come from the same prefab and differ only by tag. Both
            // tags must be defined in the project, or assigning them throws.
            scoreNotifier[i].tag = "Score Emitter";
            scoreNotifier[i].transform.position = offScreenPosition;
            scoreNotifier[i].transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
            scoreNotifier[i].SetActive(false);
        }

        for (int i = 0; i < comboNotifier.Length; i++)
        {
            comboNotifier[i] = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.scoreNotifier);
            comboNotifier[i].tag = "Combo Emitter";
            comboNotifier[i].transform.position = offScreenPosition;
            comboNotifier[i].transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
            comboNotifier[i].SetActive(false);
        }

        for (int i = 0; i < comboEmitters.Length; i++)
        {
            comboEmitters[i] = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.comboEmitter);
            comboEmitters[i].transform.position = offScreenPosition;
            comboEmitters[i].transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
            comboEmitters[i].SetActive(false);
        }

        for (int i = 0; i < smokeEmitters.Length; i++)
        {
            smokeEmitters[i] = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.dustEmitter);
            smokeEmitters[i].transform.position = offScreenPosition;
            smokeEmitters[i].transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
            smokeEmitters[i].SetActive(false);
        }

        for (int i = 0; i < explosion.Length; i++)
        {
            explosion[i] = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.bombExplosion);
            explosion[i].transform.position = offScreenPosition;
            explosion[i].transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
            explosion[i].SetActive(false);
        }


        // The single emitters follow the same park-and-deactivate steps as the pools.
        deathEmitter = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.deathEmitter);
        deathEmitter.transform.position = offScreenPosition;
        deathEmitter.transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
        deathEmitter.SetActive(false);


        uiEmitter = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.UIEmitter);
        uiEmitter.transform.position = offScreenPosition;
        uiEmitter.transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
        uiEmitter.SetActive(false);

        speedUpEmitter = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.speedUpEmitter);
        speedUpEmitter.transform.position = offScreenPosition;
        speedUpEmitter.transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
        speedUpEmitter.SetActive(false);

        slowDownEmitter = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.slowDownEmitter);
        slowDownEmitter.transform.position = offScreenPosition;
        slowDownEmitter.transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
        slowDownEmitter.SetActive(false);

        resetSpeedEmitter = Singleton<Game_Manager_Script>.instance.instantiate(Game_Assets.resetSpeedEmitter);
        resetSpeedEmitter.transform.position = offScreenPosition;
        resetSpeedEmitter.transform.SetParent(Game_Assets.emitterManager.transform); //Prototype this is needed
        resetSpeedEmitter.SetActive(false);
    }

    /// <summary>
    /// Returns an object to the state spawnObjects leaves it in: off screen and inactive. The
    /// turn-off methods below only deactivate.
    /// </summary>
    private static void moveParticlesOffScreen(GameObject g)
    {
        g.transform.position = offScreenPosition;
        g.SetActive(false);
    }

    #region ChangeBrickParticleColor
    /// <summary>
    /// Gives the n-th ParticleSystemRenderer found under each brick break the n-th material from
    /// Game_Assets.woods. Game_Assets.woods therefore needs at least as many entries as one brick
    /// break has renderers, or the index goes out of range. Only brickBreaks are recoloured;
    /// crackedBreaks keep their materials.
    /// </summary>
    public static void changeBrickParticlesWood()
    {
        for (int i = 0; i < brickBreaks.Length; i++)
        {
            ParticleSystemRenderer[] renders = brickBreaks[i].GetComponentsInChildren<ParticleSystemRenderer>();
            int cnt = 0;
            foreach (ParticleSystemRenderer rend in renders)
            {
                rend.material = Game_Assets.woods[cnt];
                cnt++;
            }
        }
    }

    /// <summary>
    /// Same position-by-position mapping as changeBrickParticlesWood, taking materials from
    /// Game_Assets.spaces instead.
    /// </summary>
    public static void changeBrickParticlesSpace()
    {
        for (int i = 0; i < brickBreaks.Length; i++)
        {
            ParticleSystemRenderer[] renders = brickBreaks[i].GetComponentsInChildren<ParticleSystemRenderer>();
            int cnt = 0;
            foreach (ParticleSystemRenderer rend in renders)
            {
                rend.material = Game_Assets.spaces[cnt];
                cnt++;
            }
        }
    }
    #endregion ChangeBrickParticleColor

    #region BrickParticleGetters
    /// <summary>
    /// Returns the first inactive brick break in array order, or null when all seven are active. It
    /// does not activate the object, so the caller must call SetActive(true) to claim it; otherwise
    /// the next call returns the same one.
    /// </summary>
    public static GameObject getUnusedBrickBreak()
    {
        foreach (GameObject target in brickBreaks)
        {
            if (target.activeSelf == false)
            {
                return target;
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-inactive search over crackedBreaks. It returns null when all seven are busy, and
    /// the caller activates the one it gets.
    /// </summary>
    public static GameObject getUnusedCrackedEmitter()
    {
        foreach (GameObject target in crackedBreaks)
        {
            if (target.activeSelf == false)
            {
                return target;
            }
        }
        return null;
    }


    /// <summary>
    /// First inactive combo emitter, or null while all three are playing.
    /// </summary>
    public static GameObject getUnusedComboEmitter()
    {
        foreach (GameObject target in comboEmitters)
        {
            if (target.activeSelf == false)
            {
                return target;
            }
        }
        return null;
    }

    /// <summary>
    /// First inactive smoke emitter, or null while all three are playing.
    /// </summary>
    public static GameObject getUnusedSmokeEmitter()
    {
        foreach (GameObject target in smokeEmitters)
        {
            if (target.activeSelf == false)
            {
                return target;
            }
        }
        return null;
    }

    /// <summary>
    /// Only two explosions can show at once; a third request gets null until one is turned off.
    /// </summary>
    public static GameObject getUnusedExplosionEmitter()
    {
        foreach (GameObject target in explosion)
        {
            if (target.activeSelf == false)
            {
                return target;
            }
        }
        return null;
    }
    #endregion BrickParticleGetters

    /// <summary>
    /// There is only one death emitter. This returns null while it is active, otherwise the emitter
    /// itself, still inactive.
    /// </summary>
    public static GameObject getDeathEmitter()
    {
        if (deathEmitter.activeSelf == true)
        {
            return null;
        }
        else
        {
            return deathEmitter;
        }
    }

    #region NotifierGetters
    /// <summary>
    /// First inactive notifier tagged as a score emitter, or null when all eight are shown.
    /// </summary>
    public static GameObject getScoreNotifier()
    {
        foreach (GameObject target in scoreNotifier)
        {
            if (target.activeSelf == false)
            {
                return target;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the separate combo-tagged pool, so score and combo notifiers never take each
    /// other's slots.
    /// </summary>
    public static GameObject getComboNotifier()
    {
        foreach (GameObject target in comboNotifier)
        {
            if (target.activeSelf == false)
            {
                return target;
            }
        }
        return null;
    }
    #endregion NotifierGetters

    #region UIEmitterGetters
    /// <summary>
    /// The UI, speed-up, slow-down and reset-speed getters each guard a single object and return
    /// null while it is active.
    /// </summary>
    public static GameObject getUiEmitter()
    {
        if (uiEmitter.activeSelf == true)
        {
            return null;
        }
        else
        {
            return uiEmitter;
        }
    }

    public static GameObject getSpeedUpEmitter()
    {
        if (speedUpEmitter.activeSelf == true)
        {
            return null;
        }
        else
        {
            return speedUpEmitter;
        }
    }

    public static GameObject getSlowDownEmitter()
    {
        if (slowDownEmitter.activeSelf == true)
        {
            return null;
        }
        else
        {
            return slowDownEmitter;
        }
    }

    public static GameObject getResetSpeedEmitter()
    {
        if (resetSpeedEmitter.activeSelf == true)
        {
            return null;
        }
        else
        {
            return resetSpeedEmitter;
        }
    }
    #endregion UIEmitterGetters

    #region EmitterTimers
    /// <summary>
    /// Deactivates the object at once without moving it, so it keeps its last position until it is
    /// reused.
    /// </summary>
    public static void turnEmitterOff(GameObject emitName)
    {
        emitName.SetActive(false);
    }

    /// <summary>
    /// Each running timer counts its own time, so overlapping timers don't cut each other short.
    /// </summary>
    public static IEnumerator turnEmitterOff(float time, GameObject turnOff)
    {
        // Time.deltaTime is scaled by Time.timeScale, so the wait is in game time. For example,
        // with time 2 and a timeScale of 0.5, as during a phase transition, the object turns off
        // after about four real seconds.
        float timeCount = 0;
        while (timeCount < time)
        {
            timeCount += Time.deltaTime;
            yield return null;
        }

        // The object is deactivated when the time is up even if it was freed and handed out again
        // in the meantime.
        turnOff.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// A static class cannot run coroutines itself, so the game manager hosts the timer. The timer
    /// stops if that component is disabled or destroyed before the time elapses.
    /// </summary>
    public static void turnOffTimer(float time, GameObject g)
    {
        Singleton<Game_Manager_Script>.instance.StartCoroutine(turnEmitterOff(time, g));
    }
    #endregion EmitterTimers

    /// <summary>
    /// Deactivates every pooled and single object, which frees them all for the getters at once;
    /// their positions are left as they are. The level handler calls this at each phase change.
    /// </summary>
    public static void turnAllEmittersOff()
    {
        for (int i = 0; i < brickBreaks.Length; i++)
        {
            brickBreaks[i].SetActive(false);
        }

        for (int i = 0; i < crackedBreaks.Length; i++)
        {
            crackedBreaks[i].SetActive(false);
        }

        for (int i = 0; i < scoreNotifier.Length; i++)
        {
            scoreNotifier[i].SetActive(false);
        }


        for (int i = 0; i < comboNotifier.Length; i++)
        {
            comboNotifier[i].SetActive(false);
        }


        for (int i = 0; i < comboEmitters.Length; i++)
        {
            comboEmitters[i].SetActive(false);
        }

        for (int i = 0; i < smokeEmitters.Length; i++)
        {
            smokeEmitters[i].SetActive(false);
        }

        for (int i = 0; i < explosion.Length; i++)
        {
            explosion[i].SetActive(false);
        }

        deathEmitter.SetActive(false);
        uiEmitter.SetActive(false);
        speedUpEmitter.SetActive(false);
        slowDownEmitter.SetActive(false);
        resetSpeedEmitter.SetActive(false);
    }
}
