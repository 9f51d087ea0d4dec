// The start: does the engine's host part for one scene. It builds the scene in code as its scene
// file would hold it, then runs the commands read from standard input (README lists them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        // With no argument the kick scene loads; a scene name Build doesn't know throws
        // ArgumentException before any command is read.
        Start(args.Length > 0 ? args[0] : "kick");
        for (string _line; (_line = Console.ReadLine()) != null;)
        {
            Run(_line);
        }
    }

    /// <summary>
    /// The loader ignores the index it is given, so a reload asked by SceneManager.LoadScene
    /// rebuilds this same named scene from scratch, whatever build index the script passed.
    /// </summary>
    public static void Start(string scene) => Engine.Load(_ => Build(scene));

    public static void Run(string line)
    {
        // Repeated spaces give no empty words; an empty line makes FirstOrDefault return null and,
        // like any unknown first word, matches no case and does nothing.
        string[] _w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (_w.FirstOrDefault())
        {
            case "wait":
                float _frame = _w.Length > 2 ? Number(_w[2]) : 0.02f;
                // Steps whole frames until the time is used up, so a remainder rounds up: wait
                // 0.05 at the default 0.02 runs three frames, with 0.05, 0.03 and 0.01 left before
                // each. The small bound keeps a float leftover near zero, as after wait 0.04, from
                // adding a frame.
                for (float _left = Number(_w[1]); _left > 0.0001f; _left -= _frame)
                {
                    Engine.Step(_frame);
                }
                break;
            case "key":
                // Parsing ignores case, so key space works; the key stays held for the given
                // number of frames, one by default, and because Step copies keys into
                // keysLastFrame, GetKeyDown is true only in the first of them.
                Input.keys.Add(Enum.Parse<KeyCode>(_w[1], true));
                for (int i = _w.Length > 2 ? int.Parse(_w[2]) : 1; i > 0; i--)
                {
                    Engine.Step(0.02f);
                }
                Input.keys.Clear();
                break;
            case "tap":
                // Holds button 0 at this screen point for exactly one frame, so GetMouseButtonDown
                // is true in that frame; mousePosition keeps the point afterwards.
                Input.mousePosition = new Vector3(Number(_w[1]), Number(_w[2]), 0);
                Input.mouseHeld = true;
                Engine.Step(0.02f);
                Input.mouseHeld = false;
                break;
            case "click":
                // What a UI button or an animation event does: a public method of the object's script.
                MonoBehaviour _script = Engine.Find(_w[1]).GetComponents<MonoBehaviour>().First(_s => _s.GetType().GetMethod(_w[2]) != null);
                MethodInfo _method = _script.GetType().GetMethod(_w[2]);
                // Words after the method name fill the parameters in order: for a Component
                // parameter the word names an object whose component of that type is passed, so
                // Gem4 passes Gem4's SingleGem; other words are converted with the invariant
                // culture, so 1.5 parses with a dot; parameters with no word take their default
                // value.
                _method.Invoke(_script, _method.GetParameters().Select((_p, i) => i + 3 >= _w.Length ? _p.DefaultValue
                    : typeof(Component).IsAssignableFrom(_p.ParameterType) ? Engine.Find(_w[i + 3]).GetComponent(_p.ParameterType)
                    : Convert.ChangeType(_w[i + 3], _p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                break;
            case "pause":
            case "resume":
                Engine.Pause(_w[0] == "pause");
                break;
            case "show":
                foreach (GameObject _go in Engine.activeObjects)
                {
                    // One line per active object in creation order: its name and world position,
                    // then each description Shows gives for its components, as ScoreText (0.0,
                    // 0.0, 0.0), text "3".
                    Console.WriteLine(string.Join(", ", new[] { _go.name + " " + _go.transform.position }.Concat(_go.GetComponents<Component>().Select(Shows).Where(_s => _s != null))));
                }
                break;
        }
    }

    /// <summary>
    /// Arms are tried in order, so a Text, Image or AudioSource shows its content even when
    /// disabled, and an Animator with a state shows that state; other components give null and are
    /// left out.
    /// </summary>
    private static string Shows(Component c) => c switch
    {
        Text _t => $"text \"{_t.text}\"",
        Image _i => "sprite " + _i.sprite?.name,
        Animator _a when _a.state != null => "playing " + _a.state,
        AudioSource _s => $"sound played {_s.timesPlayed}, mute {_s.mute}, pitch {_s.pitch:0.0}",
        Behaviour _b when !_b.enabled => _b.GetType().Name + " disabled",
        _ => null
    };

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void Build(string scene)
    {
        // Parent of every prefab: being inactive, it makes its children inactive in hierarchy, so
        // Step runs none of their scripts and show lists none; Instantiate copies the child's own
        // activeSelf, true, so clones under an active parent do run.
        GameObject _prefabs = Obj("Prefabs", active: false);
        switch (scene)
        {
            case "kick":
                GameObject _bottle = Obj("Bottle", parent: _prefabs);
                // theLid points at the prefab's own Lid, which Instantiate remaps so each clone's
                // theLid is its own Lid's Animator.
                Add<BottleItself>(_bottle, "theLid", Add<Animator>(Obj("Lid", new Vector3(0, 0.5f, 0), _bottle)));
                AudioSource _secondSound = Add<AudioSource>(Obj("SecondSound"));
                // Starts disabled, so its Update drops no bottles until some script sets enabled.
                BottleSpawnerScript _spawner = Add<BottleSpawnerScript>(Obj("BottleSpawner"), "enabled", false, "bottlePrefab", _bottle, "spawnPoint", Obj("BottleSpawnPoint", new Vector3(0, 8, 0)).transform);
                GameObject _kicker = Obj("Kicker"), _leg = Obj("Leg", parent: _kicker);
                GameObject[] _people = Enumerable.Range(0, 14).Select(i => Obj("Person" + i, parent: _kicker, active: i == 0)).ToArray();
                KickyKick _kick = Add<KickyKick>(_kicker, "mainBody", Add<Animator>(_kicker), "actualKicker", Add<Animator>(_leg), "bottleSpawnerInnit", _spawner,
                    "minimumHeight", 2f, "maximumHeight", 4f, "scoreText", Add<Text>(Obj("ScoreText")), "allPeople", _people, "swipeSoundSource", Add<AudioSource>(Obj("SwipeSound")));
                Add<HelpWithPlayingStupidSwipeSound>(_leg, "kicker", _kick);
                Add<MakeParticleEffectHappen>(_leg, "particleEffect", Obj("KickParticles", parent: _kicker, active: false));
                // SecondSound is wired both as secondSound here and as the star burst's
                // blastSound, so plays from either add to the same timesPlayed in show.
                Add<GameController>(Obj("GameController"), "bottleSpawner", _spawner, "ingameUIAnimator", Add<Animator>(Obj("InGameUI")),
                    "starSound", Add<AudioSource>(Obj("StarSound")), "secondSound", _secondSound, "thirdSound", Add<AudioSource>(Obj("ThirdSound")),
                    "theMainListener", Add<AudioListener>(Obj("MainCamera")), "kicker", _kick, "bestEverScoreText", Add<Text>(Obj("BestScoreText")),
                    "soundOnObject", Obj("SoundOn"), "soundOffObject", Obj("SoundOff"), "lockObject", Obj("Lock"), "handObject", Obj("Hand"),
                    "swipeTextObject", Obj("SwipeText"), "lockCost", Add<Text>(Obj("LockCost")), "totalStarsText", Add<Text>(Obj("TotalStarsText")),
                    "coinBlastInnit", Add<CurrencyExplosion>(Obj("StarBurst"), "starPrefab", Obj("Star", parent: _prefabs), "blastSound", _secondSound),
                    "spawnForStars", Obj("StarSpawn", new Vector3(0, 5, 0)).transform);
                break;
            case "squad":
                // The camera sits at height 20 looking down, so tap 10 10 casts over world (10, 0,
                // 10), where Waypoint2 stands.
                Add<Camera>(Obj("MainCamera", new Vector3(0, 20, 0)));
                ClickerController _clicker = Add<ClickerController>(Obj("ClickerController"), "timerText", Add<Text>(Obj("TimerText")),
                    "allWaypoints", new[] { Obj("Waypoint0").transform, Obj("Waypoint1", new Vector3(10, 0, 0)).transform, Obj("Waypoint2", new Vector3(10, 0, 10)).transform });
                // The enemy prefab sits under Prefabs with no clicker, tagged Enemy, and walks at
                // speed 2 instead of the agent's 3.5.
                GameObject _enemy = Soldier("Enemy", default, _prefabs, null);
                _enemy.tag = "Enemy";
                _enemy.GetComponent<NavMeshAgent>().speed = 2f;
                Set(_clicker, "enemyToSpawn", _enemy, "allSoldiers", new[] { Soldier("Soldier0", default, null, _clicker), Soldier("Soldier1", new Vector3(0, 0, 1), null, _clicker),
                    Soldier("Soldier2", new Vector3(0, 0, 2), null, _clicker) }.Select(_s => _s.GetComponent<NavMeshMoveAgentInnit>()).ToArray());
                Engine.Find("Soldier2").SetActive(false);
                break;
            case "gems":
                // Six sprites named by colour; the nine gems form a 3 by 3 grid from i % 3 and i /
                // 3, so Gem5 sits at (2, 1, 0), each with its own Image as gemImage.
                Add<GemSpawner>(Obj("GemSpawner"), "allTypesOfImage", new[] { "Red", "Green", "Blue", "Yellow", "Purple", "White" }.Select(_n => new Sprite { name = _n }).ToArray(),
                    "allGems", Enumerable.Range(0, 9).Select(i => Obj("Gem" + i, new Vector3(i % 3, i / 3, 0))).Select(_g => Add<SingleGem>(_g, "gemImage", Add<Image>(_g))).ToArray(),
                    "timerText", Add<Text>(Obj("TimerText")), "gameOverScreen", Obj("GameOverScreen", active: false));
                break;
            default:
                throw new ArgumentException("no scene " + scene + "; kick, squad or gems");
        }
    }

    private static GameObject Soldier(string name, Vector3 position, GameObject parent, ClickerController clicker)
    {
        GameObject _soldier = Obj(name, position, parent);
        Add<NavMeshAgent>(_soldier);
        Add<Collider>(_soldier);
        Add<NavMeshMoveAgentInnit>(_soldier, "clickerController", clicker, "charAnimator", Add<Animator>(_soldier));
        return _soldier;
    }

    /// <summary>
    /// Parent is set before localPosition, so the position is relative to the parent; active sets
    /// only activeSelf.
    /// </summary>
    private static GameObject Obj(string name, Vector3 position = default, GameObject parent = null, bool active = true)
    {
        var _go = new GameObject(name);
        _go.transform.parent = parent?.transform;
        _go.transform.localPosition = position;
        _go.SetActive(active);
        return _go;
    }

    /// <summary>
    /// Adds the component with its serialized fields set, as the inspector would: name, value, ...
    /// </summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

    /// <summary>
    /// Fields come in name, value pairs looked up on T, private or public; a name not found on T
    /// makes GetField return null and the call throw, and a value of the wrong type throws in
    /// SetValue.
    /// </summary>
    private static T Set<T>(T component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }
}
