/*
 * Checks GameDebugConfigMb and the island map configs from the outside. Each test sets fields,
 * calls Awake, GetNewGameConfigs or GetConfig, and inspects the resulting configs by type and
 * position. Some tests touch state beyond the object under test: the prefs file in the working
 * folder and the static debug renderer settings, which keep their values between tests.
 */
using System.IO;
using System.Linq;
using Brarario.Base;
using Brarario.Base.Ai;
using Brarario.Base.Terrain.Maps;
using Brarario.Core;
using Brarario.Core.Ai.Scripted;
using Brarario.Core.Game;
using Brarario.Core.Map;
using Brarario.Core.Messages.Goals;
using Brarario.Core.Terrain;
using Brarario.Core.Terrain.Generation;
using Brarario.Unity;
using UnityEngine;
using Xunit;

namespace Brarario.Tests {
    public class GameDebugConfigMbTests {
        /// <summary>
        /// Picks the square map, so the map configs come out as IslandMapGeneratorConfig followed
        /// by SquareMapGeneratorConfig, as the order test lists.
        /// </summary>
        private static GameDebugConfigMb SquareMapDebugConfig() {
            return new GameDebugConfigMb() { IslandMapType = IslandMapType.SquareMap };
        }

        [Fact]
        public void Awake_clears_prefs_then_saves_last_seen_version() {
            // Writes an unrelated key to the file first, so the final assertion shows that
            // ClearAllPrefs removed it before LastVersion was written and saved.
            PlayerPrefs.SetString("Other", "1");
            PlayerPrefs.Save();
            new GameDebugConfigMb() { ClearAllPrefs = true, SetLastSeenVersion = "0.4.2" }.Awake();
            Assert.Equal(new[] { "LastVersion=0.4.2" }, File.ReadAllLines("PlayerPrefs.txt"));
        }

        [Fact]
        public void Square_map_gives_configs_in_order_with_fields_copied() {
            var debugConfig = SquareMapDebugConfig();
            debugConfig.SkipTutorials = true;
            debugConfig.GodMode = true;
            debugConfig.LogPerfTimingPeriodMins = 0.5f;
            debugConfig.DoNotBuildStartingFactory = true;
            debugConfig.RandomSeed = "seed";
            debugConfig.DisableUi = true;
            debugConfig.SaveScreenshotIntervalMins = 2;
            // The results are indexed below, so the casts rely on the exact order asserted next.
            var configs = debugConfig.GetNewGameConfigs();

            Assert.Equal(new[] { typeof(GameDifficultyConfig), typeof(TerrainGeneratorConfig), typeof(TutorialsConfig),
                typeof(CoreModConfig), typeof(IslandMapGeneratorConfig), typeof(SquareMapGeneratorConfig),
                typeof(BaseModConfig), typeof(UnityModConfig) }, configs.Select(c => c.GetType()));
            Assert.False(((TutorialsConfig)configs[2]).IsEnabled);
            var core = (CoreModConfig)configs[3];
            Assert.True(core.IsGodModeEnabled);
            // Forwarding is not disabled while the scripted AI is off. The scripted-AI test
            // expects it disabled.
            Assert.False(core.DeterminismDisableCommandsForwarding);
            // 0.5 minutes × 60 × 10 ticks per second = 300.
            Assert.Equal(300, core.SaveTimingLogPeriod.Ticks);
            Assert.Equal(typeof(SquareMapGenerator), ((IslandMapGeneratorConfig)configs[4]).GeneratorType);
            var baseConfig = (BaseModConfig)configs[6];
            Assert.False(baseConfig.BuildStartingFactory);
            Assert.Equal("seed", baseConfig.MapRandomSeed);
            var unityConfig = (UnityModConfig)configs[7];
            Assert.True(unityConfig.DisableUi);
            // 2 minutes × 60 × 10 = 1200.
            Assert.Equal(1200, unityConfig.AutoScreenshotTakeInterval.Ticks);
        }

        /// <summary>
        /// Zero ticks leaves validation off and five turns it on. In both cases the tick count is
        /// copied unchanged.
        /// </summary>
        [Theory]
        [InlineData(0, false)]
        [InlineData(5, true)]
        public void Determinism_validation_is_enabled_from_one_tick(int ticks, bool isEnabled) {
            var debugConfig = SquareMapDebugConfig();
            debugConfig.DeterminismVerifFreqTicks = ticks;
            var core = debugConfig.GetNewGameConfigs().OfType<CoreModConfig>().Single();
            Assert.Equal(isEnabled, core.DeterminismValidationEnabled);
            Assert.Equal(ticks, core.DeterminismValidationFrequencySteps.Ticks);
        }

        /// <summary>
        /// A count of 1 adds no TerrainManagerConfig, and 2 adds exactly one carrying that count.
        /// </summary>
        [Theory]
        [InlineData(1, 0)]
        [InlineData(2, 1)]
        public void Terrain_manager_config_is_added_above_one_clone(int count, int configsCount) {
            var debugConfig = SquareMapDebugConfig();
            debugConfig.ExtendTerrainByCloningCount = count;
            var managerConfigs = debugConfig.GetNewGameConfigs().OfType<TerrainManagerConfig>().ToArray();
            Assert.Equal(configsCount, managerConfigs.Length);
            Assert.All(managerConfigs, c => Assert.Equal(count, c.ExtendTerrainByCloningCount));
        }

        [Fact]
        public void Static_map_default_gives_its_generator_and_map_config() {
            var configs = new GameDebugConfigMb().GetNewGameConfigs();
            // Counts the configs before the first StaticIslandMapProviderConfig, which gives its
            // index. The assertions then check its neighbours on both sides.
            int mapIndex = configs.TakeWhile(c => c is not StaticIslandMapProviderConfig).Count();
            Assert.Equal(typeof(StaticIslandMapProvider), ((IslandMapGeneratorConfig)configs[mapIndex - 1]).GeneratorType);
            Assert.IsType<BaseModConfig>(configs[mapIndex + 1]);
        }

        [Fact]
        public void Scripted_ai_config_follows_base_config_with_fresh_actions() {
            var debugConfig = SquareMapDebugConfig();
            debugConfig.EnableScriptedAi = true;
            debugConfig.AiPlayStartStage = ScriptedAiStage.BuildFactory;
            var configs = debugConfig.GetNewGameConfigs();
            int aiIndex = configs.TakeWhile(c => c is not ScriptedAiPlayerConfig).Count();
            Assert.IsType<BaseModConfig>(configs[aiIndex - 1]);
            var aiConfig = (ScriptedAiPlayerConfig)configs[aiIndex];
            // Stages come from the enum in declaration order, 0 to 2. StartAtStage is BuildFactory
            // cast to int.
            Assert.Equal(new[] { 0, 1, 2 }, aiConfig.Actions.Select(a => a.Stage));
            Assert.Equal(1, aiConfig.StartAtStage);
            Assert.Equal(-1, aiConfig.TerminateAfterStage);
            Assert.True(configs.OfType<CoreModConfig>().Single().DeterminismDisableCommandsForwarding);
            var secondConfig = debugConfig.GetNewGameConfigs().OfType<ScriptedAiPlayerConfig>().Single();
            // A second call must build new actions rather than reuse the first array.
            Assert.NotSame(aiConfig.Actions, secondConfig.Actions);
        }

        [Fact]
        public void Debug_renderer_state_is_set_when_enabled() {
            var debugConfig = SquareMapDebugConfig();
            debugConfig.EnableDebugRenderer = true;
            // VehicleStuck is expected to set SaveVehicleIdleTooLong only. Since these are
            // statics, the values stay set for later tests.
            debugConfig.DebugRendererConfig.VehicleStuck = true;
            debugConfig.GetNewGameConfigs();
            Assert.True(DebugGameRenderer.IsEnabled);
            Assert.True(DebugGameRendererConfig.SaveVehicleIdleTooLong);
            Assert.False(DebugGameRendererConfig.SaveVehicleFailToReachHome);
        }
    }

    public class IslandMapConfigTests {
        [Fact]
        public void Procedural_map_config_copies_values() {
            // Only IsFullIsland is set, so the other asserted values come from the config's
            // defaults. Turning the full island off gives LinearOcean.
            var config = (ProceduralIslandMapGeneratorConfig)new ProceduralIslandMapConfig() { IsFullIsland = false }.GetConfig();
            Assert.Equal(OceanShape.LinearOcean, config.OceanShape);
            Assert.Equal(64, config.MinCellDiameter.Value);
            // 39322 is a Fix32 raw value: the fraction scaled by 65536 and rounded.
            Assert.Equal(39322, config.CellSizeGrowthFromStartExp.RawValue);
            Assert.Equal(3, config.CellHeightDiffStdDev.Value);
            Assert.Equal("Rock", config.DefaultOceanCellSurfaceId.Value);
        }

        [Fact]
        public void Static_map_config_names_registered_map_and_is_null_without_entry() {
            var config = (StaticIslandMapProviderConfig)new StaticMapConfig().GetConfig();
            Assert.Equal(nameof(StaticIslandMap.StartingIsland), config.MapName);
            Assert.Equal(0, config.Seed);
            // 99 has no entry in StaticIslandMapsRegistry, so GetConfig gives null instead of
            // throwing.
            Assert.Null(new StaticMapConfig() { StaticIslandMap = (StaticIslandMap)99 }.GetConfig());
        }

        [Fact]
        public void Testing_map_config_holds_its_values() {
            var config = (TestMapGeneratorConfig)new TestingMapConfig() { ExtraCellsCount = 3, ExtraCliff = true }.GetConfig();
            Assert.Equal(3, config.ExtraCellsCount);
            Assert.True(config.ExtraCliff);
            Assert.Equal(12, config.CliffHeight.Value);
        }

        [Theory]
        [InlineData("+Y", 0, 1)]
        [InlineData("north", -1, 0)]
        public void Square_map_ocean_direction_falls_back_to_minus_x(string direction, int x, int y) {
            var config = (SquareMapGeneratorConfig)new SquareMapConfig() { OceanAtDirection = direction }.GetConfig();
            // A direction that cannot be parsed, such as "north", is expected to fall back to
            // MinusX, (-1, 0).
            Assert.Equal((x, y), (config.OceanAtDirection.X, config.OceanAtDirection.Y));
        }

        [Theory]
        [InlineData(false, "ConiferForest", null)]
        [InlineData(true, "", null)]
        [InlineData(true, "ConiferForest", "ConiferForest")]
        public void Square_map_forest_needs_flag_and_id(bool enableForest, string forestId, string expectedId) {
            // The forest id is kept only when the flag is on and the id is non-empty.
            var config = (SquareMapGeneratorConfig)new SquareMapConfig() { EnableForest = enableForest, ForestProtoId = forestId }.GetConfig();
            Assert.Equal(expectedId, config.ForestProtoId?.Value);
        }
    }
}
