/// <summary>
/// Level descriptors, for lookup.
/// </summary>
public static class CyLevels
{
    /// <summary>
    /// Each descriptor takes a short key and a Resources path. The path is what CyLevelLoader
    /// passes to Resources.Load.
    /// </summary>
    public static readonly CyLevelDesc LEVEL_GENESIS = new CyLevelDesc( "LEVEL_0", "Levels/Level0" );
    public static readonly CyLevelDesc LEVEL_AWAKEN = new CyLevelDesc( "LEVEL_1", "Levels/Level1" );
    public static readonly CyLevelDesc LEVEL_FLARE = new CyLevelDesc( "LEVEL_2", "Levels/Level2" );
    public static readonly CyLevelDesc LEVEL_THINNY = new CyLevelDesc( "LEVEL_3", "Levels/Level3" );
    public static readonly CyLevelDesc LEVEL_BLUR = new CyLevelDesc( "LEVEL_4", "Levels/Level4" );
    public static readonly CyLevelDesc LEVEL_INTANGIBLE = new CyLevelDesc( "LEVEL_5", "Levels/Level5" );

    public static readonly CyLevelDesc CREDITS = new CyLevelDesc( "CREDITS", "Levels/Credits" );
    public static readonly CyLevelDesc MAIN_MENU = new CyLevelDesc( "MAIN_MENU", "Levels/Credits" );
	
	/// <summary>
	/// The order sets each level's index. GetPreviousLevelIndex in CyPrefs returns i - 1 for the
	/// level at index i, and the array length when nothing matches.
	/// </summary>
	public static readonly CyLevelDesc[] SELECTABLE_LEVELS = new CyLevelDesc[]
    {
		LEVEL_GENESIS,
		LEVEL_AWAKEN,
        LEVEL_FLARE,
        LEVEL_THINNY,
        LEVEL_BLUR,
        LEVEL_INTANGIBLE,
    };
}
