/*
 * Holds the single player slot as a singleton that persists across scene loads. CyPlayer instances
 * add themselves on Awake and remove themselves on destroy, and LocalPlayer returns the first
 * registered one. A second manager destroys its own object, and the kept one is disabled after
 * setup.
 */
using UnityEngine;
using Uzu;

public class CyPlayerMgr : BaseBehaviour
{
    private const int PLAYER_COUNT = 1;
    private const int LOCAL_PLAYER_INDEX = 0;

    private static CyPlayerMgr _instance;

    /// <summary>
    /// Capacity one; a second player is refused with a warning, as is registering the same player
    /// twice.
    /// </summary>
    private FixedList<CyPlayer> _players = new FixedList<CyPlayer>(PLAYER_COUNT);

    public static CyPlayer LocalPlayer
    {
        get
        {
            return Instance._players[LOCAL_PLAYER_INDEX];
        }
    }

    public static void RegisterPlayer(CyPlayer player)
    {
        if (Instance._players.Contains(player))
        {
            Debug.LogWarning("Player already registered.");
            return;
        }

        if (Instance._players.Count == Instance._players.Capacity)
        {
            Debug.LogWarning("Maximum number of players already registered.");
            return;
        }

        Instance._players.Add(player);
    }

    public static void UnregisterPlayer(CyPlayer player)
    {
        // Does nothing when no manager instance is set.
        if (Instance != null)
        {
            Instance._players.Remove(player);
        }
    }

    private static CyPlayerMgr Instance
    {
        get
        {
            return _instance;
        }
        set
        {
            Util.SingletonSet(ref _instance, value);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // The class has no per-frame work, only static calls.
            enabled = false;
        }
    }

    protected void OnDestroy()
    {
        // Only the kept instance clears the static reference; a destroyed duplicate leaves it
        // untouched.
        if (_instance == this)
        {
            Instance = null;
        }
    }
}
