using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Uzu;
using Xunit;

public class PlayTests : GameTest
{
    private static CyLevelController Level => CyMain.LevelController;

    private static Transform Player => CyPlayerMgr.LocalPlayer.CachedXform;

    private static BlockType BlockAt(int x, int y, int z) => Level.BlockWorld.GetBlockType(new VectorI3(x, y, z));

    private static VectorI3 PlayerCell() => Level.BlockWorld.GetBlockWorldIndex(Player.position);

    private static int SpawnedBlockCount(object spawner) => ((ICollection)SceneKit.Get(spawner, "_blocks")).Count;

    // Runs frames until the level clock reaches the time; answers the screen.
    private static string Until(float clock)
    {
        while (Level.ElapsedTime.AsFloat < clock)
        {
            Engine.Step();
        }
        return GameHost.Screen();
    }

    [Fact]
    public void WaitingDiesOnTheOpeningBlockAndSteeringLivesIntoPhase2()
    {
        string screen = Run("press Button-Play", "press Button-Play", "wait 2.5");
        Assert.Contains("panel: Panel-GameMode", screen);
        Assert.Contains("angle: 45.0", screen);
        Assert.Contains("player: alive", screen);
        screen = Run("wait 0.6");
        Assert.Contains("player: dead", screen);
        Assert.Contains("clock: 3.01", screen);
        Assert.Contains("panel: Panel-Result", Run("wait 0.5"));

        Run("press Button-Retry", "wait 0.3");
        Assert.Contains("angle: 135.0", Run("hold RightArrow 0.5"));
        Assert.Contains("player: alive", Run("wait 3"));
        Assert.True(Player.position.z > 18f);
        screen = Run("wait 11.5");
        Assert.Contains("phase: PHASE_2", screen);
        Assert.Contains("player: alive", screen);
    }

    [Fact]
    public void DeathPausesPlaySlidesThePitchAndShowsTheResultsHalfASecondLater()
    {
        Run("press Button-Play", "press Button-Play");
        while (!(bool)SceneKit.Get(CyPlayerMgr.LocalPlayer, "_isDead"))
        {
            Engine.Step();
        }
        // Of the opening part's pair of blocks at z index 34 the one hit goes; it and the player burst.
        Assert.NotEqual(BlockAt(5, 1, 34), BlockAt(6, 1, 34));
        Assert.True(SpawnedBlockCount(Level.DynamicBlockSpawner) >= 25);
        Assert.Equal(25, SpawnedBlockCount(SceneKit.Get(CyPlayerMgr.LocalPlayer, "_dynamicBlockSpawner")));
        foreach (int flag in new[] { CyPauseFlag.GAME, CyPauseFlag.INPUT, CyPauseFlag.FRAME, CyPauseFlag.LEVEL_EFFECT })
        {
            Assert.True(CyMain.IsPaused(flag));
        }
        string clock = "clock: " + Level.ElapsedTime.AsString;

        // Back is refused between the death and the results.
        string screen = Run("key Escape", "wait 0.35");
        Assert.Contains("panel: Panel-GameMode", screen);
        Assert.Contains(clock, screen);
        Assert.Contains("music: Level0 pitch 0.00", screen);
        Assert.Contains("panel: Panel-Result", Run("wait 0.15"));
        Assert.Contains("music: GameOver pitch 1.00", Run("screen"));
    }

    [Fact]
    public void SideBlocksOnlyStopTheTurnAndHeadOnBlocksKill()
    {
        Run("press Button-Play", "press Button-Play", "wait 0.2");
        // A wall one lane to the left, from the player on for 8 block lengths.
        int z = PlayerCell().z;
        for (int i = 0; i < 8; i++)
        {
            Level.BlockWorld.SetBlockType(new VectorI3(4, 1, z + i), BlockType.SOLID);
        }
        // Held against it the player stops at its side (x index 5, above angle 35) and lives; past it the turn goes on.
        string screen = Run("hold LeftArrow 0.4");
        Assert.Contains("angle: 36.0", screen);
        Assert.Contains("player: alive", screen);
        Assert.Contains("angle: 6.0", Run("wait 0.7", "hold LeftArrow 0.167"));

        Level.BlockWorld.SetBlockType(PlayerCell() + new VectorI3(0, 0, 4), BlockType.SOLID);
        Assert.Contains("player: dead", Run("wait 0.5"));
        Assert.True(Level.ElapsedTime.AsFloat < 2.5f);
    }

    [Fact]
    public void PhasesStepEvery15SecondsAndHyperStartsAt60()
    {
        Camera camera = Level.PlayerCamera.GetComponent<Camera>();
        int maskOne = Shader.PropertyToID("_MaskOneColor");
        Run("press Button-Play", "press Button-Play", "wait 0.3", "hold RightArrow 0.5", "wait 1");
        Assert.Equal(120f, camera.fieldOfView);
        Color phase1Color = CyMain.SolidBlockMaterial.GetColor(maskOne);

        Assert.Contains("phase: PHASE_1", Until(14.99f));
        Assert.Contains("phase: PHASE_2", Until(15.02f));
        Run("wait 0.6");
        Assert.Equal(122f, camera.fieldOfView);
        Assert.NotEqual(phase1Color, CyMain.SolidBlockMaterial.GetColor(maskOne));

        Assert.Contains("phase: PHASE_3", Until(30.02f));
        string screen = Until(59.99f);
        Assert.Contains("phase: PHASE_4", screen);
        Assert.Contains("music: Level0 pitch 1.00", screen);
        screen = Until(60.02f);
        Assert.Contains("phase: PHASE_HYPER", screen);
        // The header's hyperBPMScaleFactor.
        Assert.Contains("music: Level0 pitch 1.10", screen);
        Assert.Equal(1.1f, Level.BpmScaleFactor);

        // Forward speed eases from 4 units a second to the header's 1.3 x 4 over 10 s.
        float lastZ = Player.position.z;
        Run("wait 1");
        Assert.InRange(Player.position.z - lastZ, 4f, 4.4f);
        Run("wait 10");
        lastZ = Player.position.z;
        Assert.Contains("player: alive", Run("wait 1"));
        Assert.InRange(Player.position.z - lastZ, 5.1f, 5.3f);
    }

    [Fact]
    public void ChunksTakeTheOpeningThenEachPhasesPartsInFileOrderWithTheWallsFilled()
    {
        // The part being read when each chunk has loaded, once per start position.
        var parts = new List<string>();
        Level.OnLevelChunkLoad += context =>
        {
            object stream = SceneKit.Get(SceneKit.Get(Level, "_levelLoader"), "_partStream");
            var part = (CyLevelFormat.Part)SceneKit.Get(stream, "_currentPart");
            string entry = part == null ? null : part.fileName + "@" + SceneKit.Get(stream, "_currentPartStartWorldIndex");
            if (entry != null && !parts.Contains(entry))
            {
                parts.Add(entry);
            }
        };
        Run("press Button-Play", "press Button-Play", "wait 0.3", "hold RightArrow 0.5");
        // The opening's hide blocks at z index 30 vanish once the player (z = 5 + 4 t) is a beat (4 blocks) away.
        Until(1.95f);
        Assert.Equal(BlockType.DYNAMIC_HIDE, BlockAt(5, 10, 30));
        Until(2.05f);
        Assert.Equal(BlockType.EMPTY, BlockAt(5, 10, 30));
        Assert.Equal(2, SpawnedBlockCount(Level.DynamicBlockSpawner));

        Assert.Contains("phase: PHASE_2", Until(19f));
        // The opening at blocksPerBeat 4 x openingBeatCount 4 + 10 = 26, then phase 1's parts in turn from its
        // first, until the phase steps and phase 2's parts follow from theirs.
        Assert.Equal(new[] { "Opening0@26", "Opening0@50", "L0P0_1@74", "Opening0@90" }, parts.GetRange(0, 4));
        int next = parts.FindIndex(p => p.StartsWith("L0P1_"));
        Assert.All(parts.GetRange(0, next), p => Assert.Matches("^(Opening0|L0P0_1)@", p));
        Assert.StartsWith("L0P1_0@", parts[next]);
        Assert.StartsWith("L0P1_1@", parts[next + 1]);

        // The walls of a chunk loaded on the way: floor, ceiling, left and right grid types, open corners.
        int z = PlayerCell().z + 10;
        Assert.Equal(BlockType.SYSTEM_DEFAULT_COUNT, BlockAt(5, 0, z));
        Assert.Equal(BlockType.SYSTEM_DEFAULT_COUNT + 1, BlockAt(5, 11, z));
        Assert.Equal(BlockType.SYSTEM_DEFAULT_COUNT + 2, BlockAt(0, 5, z));
        Assert.Equal(BlockType.SYSTEM_DEFAULT_COUNT + 3, BlockAt(11, 5, z));
        Assert.Equal(BlockType.EMPTY, BlockAt(0, 0, z));
    }

    // A scene that brings a second player manager leaves the first one in charge of the player.
    [Fact]
    public void ASecondPlayerManagerLeavesTheFirstInCharge()
    {
        CyPlayer player = CyPlayerMgr.LocalPlayer;
        new GameObject("CyPlayerMgr", typeof(CyPlayerMgr));
        Engine.Step();
        Assert.Same(player, CyPlayerMgr.LocalPlayer);
    }

    // A destroyed follow camera is no longer called on the level's events.
    [Fact]
    public void ADestroyedFollowCameraLeavesTheLevelEvents()
    {
        CyFollowCamera camera = Camera.main.GetComponent<CyFollowCamera>();
        Object.Destroy(camera);
        Engine.Step();
        foreach (string name in new[] { "OnLevelLoad", "OnLevelStart", "OnPhaseChange" })
        {
            System.Delegate handlers = (System.Delegate)SceneKit.Get(Level, name);
            Assert.True(handlers == null || System.Array.TrueForAll(handlers.GetInvocationList(), handler => !ReferenceEquals(handler.Target, camera)), name);
        }
    }

    [Theory]
    [InlineData("key Escape", true)]
    [InlineData("key Backspace", false)]
    [InlineData("press Button-Back", false)]
    public void LeavingPlayFadesToTheLevelSelectAndTheNextGameRunsAgain(string leave, bool playAgain)
    {
        Run("press Button-Play", "press Button-Play", "wait 0.3", "hold RightArrow 0.5", "wait 5");
        Assert.Contains("panel: Panel-LevelSelect", Run(leave));
        Assert.False(CyMain.ScreenFilterController.IsFading());
        if (!playAgain)
        {
            return;
        }

        // A new game, then a retry: no pause flag is left set and the opening block kills again.
        foreach (string start in new[] { "press Button-Play", "press Button-Retry" })
        {
            Run(start, "wait 0.1");
            for (int flag = CyPauseFlag.GAME; flag <= CyPauseFlag.LEVEL_EFFECT; flag <<= 1)
            {
                Assert.False(CyMain.IsPaused(flag));
            }
            Assert.Contains("clock: 3.01", Run("wait 3", "wait 0.5"));
        }
    }
}
