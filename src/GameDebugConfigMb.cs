/*
 * Turns debug settings edited on a Unity component into the list of config objects a new game
 * starts with. Awake adjusts player prefs when the component loads. GetNewGameConfigs reads the
 * component's fields and emits difficulty, terrain generator, tutorial, core, optional terrain
 * manager, map generator, map, base, optional scripted AI and Unity mod configs, in that order.
 * The island map settings live in four serializable classes that share IIslandMapConfig, and the
 * IslandMapType field picks which one feeds the map generator. Turning on the debug renderer also
 * sets static renderer flags as a side effect of building the configs.
 */
using System;
using System.Linq;
using Brarario;
using Brarario.Base;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core;
using Brarario.Core.Entities;
using Brarario.Core.Entities.Dynamic;
using Brarario.Core.Factory;
using Brarario.Core.Game;
using Brarario.Core.Terrain;
using Brarario.Logging;
using Brarario.Collections;
using System.Runtime.CompilerServices;
using Brarario.Core.Ai.Scripted;
using Brarario.Core.Map;
using Brarario.Core.Messages.Goals;
using Brarario.Core.Terrain.Generation;
using Brarario.Core.Prototypes;
using UnityEngine;

namespace Brarario.Unity {
    internal class GameDebugConfigMb : MonoBehaviour {

        [Header("Global config")]
        public bool SkipMainMenu;
        public bool SkipTutorials;
        public bool AlwaysSunny;
        public GameDifficultyPreset Difficulty = GameDifficultyPreset.Normal;
        public bool ShowCredits;
        public bool DisableUi;
        public bool DisableDlcsLoading;
        public bool TerminateOnDllReload;

        /// <summary>
        /// Zero or any negative value turns determinism validation off; 1 or more turns it on and
        /// is also used as the validation period in ticks.
        /// </summary>
        public int DeterminismVerifFreqTicks;
        [Tooltip("When set, sim will run in the main thread.")]
        public bool DisableSimThread;
        public string LoadGameFromPath="";
        [Tooltip("When set, assets will be preferably loaded from editor, asset bundles will be used only if that fails.")]
        public bool LoadAssetsDirectlyFromEditor;


        [Header("Player prefs")]
        public bool ClearAllPrefs;

        /// <summary>
        /// Left empty, Awake does not touch the stored last-seen version.
        /// </summary>
        public string SetLastSeenVersion="";

        [Header("Logging")]
        public Brarario.Logging.LogType AcceptedLogTypes = (Brarario.Logging.LogType)0x7FFFFF7F;
        public bool LogToGraylog;
        public bool LogCommandsAsCsharp;

        /// <summary>
        /// Converted to a Duration and passed to the Unity mod config as the auto-screenshot
        /// interval.
        /// </summary>
        public float SaveScreenshotIntervalMins;
        public bool TraceGameStart;
        public bool SaveTraceOnSimOvertime;

        /// <summary>
        /// Converted to a Duration for the core config's timing log period.
        /// </summary>
        public float LogPerfTimingPeriodMins;

        public string ForceLatestSeenPatch="";
        public bool ClearLatestSeenPatch;

        // Debug renderer
        public bool EnableDebugRenderer;
        /// <summary>
        /// Its flags are copied into the static DebugGameRendererConfig only when
        /// EnableDebugRenderer is set.
        /// </summary>
        public DebugRendererConfig DebugRendererConfig = new DebugRendererConfig();

        [Header("Island map config")]
        public IslandMapType     IslandMapType = IslandMapType.StaticMap;
        public ProceduralIslandMapConfig ProceduralIslandMapConfig = new ProceduralIslandMapConfig();
        public StaticMapConfig           StaticMapConfig           = new StaticMapConfig();
        public TestingMapConfig          TestingMapConfig          = new TestingMapConfig();
        public SquareMapConfig           SquareMapConfig           = new SquareMapConfig();
        /// <summary>
        /// Passed to the base mod config as the map random seed.
        /// </summary>
        public string RandomSeed = "BraraRio";

        [Header("Terrain config")]
        public bool DisableTerrainPhysics;
        public bool DisableTerrainSurfaceSimulation;
        /// <summary>
        /// Only a value of 2 or more adds a TerrainManagerConfig, so 0 and 1 both leave terrain
        /// cloning out of the config list.
        /// </summary>
        public int ExtendTerrainByCloningCount;

        [Header("Factory config")]
        public bool UnlockAllProtos;
        public bool InstaFreeConstruction;
        public bool GodMode;
        public bool DisablePathFinding;
        public bool DoNotBuildStartingFactory;

        // Rendering
        [Header("Rendering config")]
        public bool DisableTerrainRendering;
        public bool DisableOceanRendering;
        [Tooltip("When set, terrain and ocean chunks will be loaded progressively after the game is started.")]
        public bool ProgressiveChunkInitAtGameStart;

        [Tooltip("Whether to include generated layout for all layout entities.")]
        public bool IncludeGenLayoutForEntities;

        // Scripted AI
        [Header("Scripted AI")]
        public bool EnableScriptedAi;
        public Base.Ai.ScriptedAiStage AiPlayStartStage;
        public Base.Ai.ScriptedAiStage AiPlayUntilStage   = (Base.Ai.ScriptedAiStage)(-1);


        [Header("Exceptions testing (use fully qualified types)")]
        public string ThrowExceptionInProgramInit="";
        public string ThrowInModsInit="";
        public string ThrowInSceneStart="";
        public string ThrowInMainMenuInit="";
        public string ThrowInSceneInit="";

        /// <summary>
        /// Unity calls Awake when the component is loaded, so these pref changes happen before any
        /// game config is built.
        /// </summary>
        public void Awake() {
            if (ClearAllPrefs) {
                // Delete all Unity player prefs.
                PlayerPrefs.DeleteAll();
            }

            // Clearing runs first, so when both options are set the prefs are wiped and then this
            // version is written; in the opposite order the clear would erase it.
            if (!string.IsNullOrEmpty(SetLastSeenVersion)) {
                // Set "latest seen version" to older versions so we can check that patch notes
                // are showing for the right versions
                PlayerPrefs.SetString("LastVersion", SetLastSeenVersion);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Builds a fresh mutable list on each call and returns it as an immutable array. The core,
        /// base and Unity mod config objects are added to the list first and filled in afterwards,
        /// in the braced blocks that follow each Add.
        /// </summary>
        public ImmutableArray<IConfig> GetNewGameConfigs() {
            Lyst<IConfig> configs = new Lyst<IConfig>();

            // Override default play configs.
            configs.Add(GameDifficultyConfig.CreateConfigFor(Difficulty));
            configs.Add(new TerrainGeneratorConfig(typeof(MapCellTerrainChunkGenerator)));
            configs.Add(TutorialsConfig.CreateConfig(isEnabled: !SkipTutorials));

            // Override default config for Brarario core mod.
            var coreConfig = new CoreModConfig();
            configs.Add(coreConfig);
            {
                coreConfig.DisableSimulationBackgroundThread = DisableSimThread;
                coreConfig.DisableTerrainPhysics = DisableTerrainPhysics;
                coreConfig.DisableTerrainSurfaceSimulation = DisableTerrainSurfaceSimulation;
                coreConfig.DisablePathFinding = DisablePathFinding;
                coreConfig.ShouldUnlockAllProtosOnInit = UnlockAllProtos;
                coreConfig.LogCommandsAsCSharp = LogCommandsAsCsharp;
                coreConfig.IsInstaBuildEnabled = InstaFreeConstruction;
                coreConfig.IsGodModeEnabled = GodMode;
                // Worked example: DeterminismVerifFreqTicks = 0 gives validation off with a
                // frequency of 0 ticks. A value of 60 gives validation on, checking every 60
                // ticks.
                coreConfig.DeterminismValidationEnabled = DeterminismVerifFreqTicks >= 1;
                coreConfig.DeterminismValidationFrequencySteps = DeterminismVerifFreqTicks.Ticks();
                // Command forwarding for determinism is switched off exactly when the scripted AI
                // is enabled.
                coreConfig.DeterminismDisableCommandsForwarding = EnableScriptedAi;
                coreConfig.SaveTraceOnSimOvertime = SaveTraceOnSimOvertime;
                coreConfig.SaveTimingLogPeriod = Duration.FromMin(LogPerfTimingPeriodMins);
                coreConfig.AlwaysSunny = AlwaysSunny;
            }
            // A separate TerrainManagerConfig is added only for real cloning counts; otherwise no
            // terrain manager config is emitted at all.
            if (ExtendTerrainByCloningCount > 1) {
                configs.Add(new TerrainManagerConfig() {
                    ExtendTerrainByCloningCount = ExtendTerrainByCloningCount,
                });
            }

            // Setup the map generator and its configuration
            IIslandMapConfig mapConfig;
            // Any IslandMapType value without its own case, including out-of-range enum values,
            // falls through to the square map config.
            switch (IslandMapType) {
                case IslandMapType.ProceduralIslandMap:
                    mapConfig = ProceduralIslandMapConfig;
                    break;
                case IslandMapType.StaticMap:
                    mapConfig = StaticMapConfig;
                    break;
                case IslandMapType.TestingMap:
                    mapConfig = TestingMapConfig;
                    break;
                case IslandMapType.SquareMap:
                default:
                    mapConfig = SquareMapConfig;
                    break;
            }
            // The generator type is added before the map's own config so it is present for every
            // map type.
            configs.Add(new IslandMapGeneratorConfig(mapConfig.GeneratorType));

            // The map's own generator config follows the generator type. StaticMapConfig can
            // return null here when no registered static map matches.
            configs.Add(mapConfig.GetConfig());

            // Override default config for Base.
            var baseConfig = new BaseModConfig();
            configs.Add(baseConfig);
            {
                // The inspector flag is negated, so the starting factory is built unless
                // DoNotBuildStartingFactory is ticked.
                baseConfig.BuildStartingFactory = !DoNotBuildStartingFactory;
                baseConfig.MapRandomSeed = RandomSeed;
            }

            // Set up scripted AI, if needed.
            if (EnableScriptedAi) {
                // The scripted AI gets a full playthrough action list, attached to the default
                // test map's player config. The stage enums are stored as ints to bound which
                // stages are played.
                var actions = new Lyst<IScriptedAiPlayerAction>();
                Base.Ai.ScriptedAiActionsGenerator.CreateGamePlaythroughActions(actions);
                var config = Base.Ai.ScriptedAiConfigs.GetScriptedAiPlayerConfigForDefaultTestMap();
                config.Actions = actions.ToImmutableArray();
                config.StartAtStage = (int)AiPlayStartStage;
                config.TerminateAfterStage = (int)AiPlayUntilStage;
                configs.Add(config);
            }

            // Override default config for Unity mod.
            var unityModConfig = new UnityModConfig();
            configs.Add(unityModConfig);
            {
                unityModConfig.DisableUi = DisableUi;
                unityModConfig.DisableTerrainRendering = DisableTerrainRendering;
                unityModConfig.IncludeGenLayoutForEntities = IncludeGenLayoutForEntities;
                unityModConfig.AutoScreenshotTakeInterval = Duration.FromMin(SaveScreenshotIntervalMins);
                // Only enabling is done here. When the flag is off, the debug renderer is not
                // disabled, and the static flags keep whatever values they already had.
                if (EnableDebugRenderer) {
                    DebugGameRenderer.SetEnabled(true);
                    DebugGameRendererConfig.SaveVehiclePathFindingSuccesses = DebugRendererConfig.VehiclePathFindingSuccesses;
                    DebugGameRendererConfig.SaveVehiclePathFindingFailures = DebugRendererConfig.VehiclePathFindingFailures;
                    DebugGameRendererConfig.SaveVehicleIdleTooLong = DebugRendererConfig.VehicleStuck;
                    DebugGameRendererConfig.SaveVehicleGettingUnstuck = DebugRendererConfig.VehicleGettingUnstuck;
                    DebugGameRendererConfig.SaveVehicleReachabilityResults = DebugRendererConfig.VehicleReachabilityResults;
                    DebugGameRendererConfig.SaveVehicleHomeUnreachable = DebugRendererConfig.VehicleHomeUnreachable;
                    DebugGameRendererConfig.SaveVehicleFailToReachHome = DebugRendererConfig.VehicleFailToReachHome;
                    DebugGameRendererConfig.SaveClearancePathabilityProviderValidationErrors = DebugRendererConfig.ClearancePathabilityProviderValidationErrors;
                }
            }

            // The config count varies with the settings: seven entries always, plus one each for
            // terrain cloning and for scripted AI.
            return configs.ToImmutableArray();
        }
    }

    [Serializable]
    public class ProceduralIslandMapConfig : IIslandMapConfig {

        public int AreaChunksSquared=50;
        public int MinCellDiameter=64;

        public bool IsFullIsland=true;
        public float CellSizeGrowthExp=0.6f;
        public int CellHeightDiffMean = 4;
        public int CellHeightDiffStdDev = 3;
        public string IslandSurfaceId = Base.Ids.CellSurfaces.Grass.Value;
        public string OceanSurfaceId = Base.Ids.CellSurfaces.Rock.Value;

        public string CellCliffMaterialId = Base.Ids.TerrainMaterials.Rock.Value;

        /// <summary>
        /// Names the generator type that GetNewGameConfigs wraps in an IslandMapGeneratorConfig
        /// when this map type is chosen.
        /// </summary>
        public Type GeneratorType => typeof(Core.Map.ProceduralIslandMapGenerator);

        /// <summary>
        /// Converts the plain inspector values into typed generator settings: tile and height
        /// wrappers, a fixed-point growth exponent, and surface and material ids. IsFullIsland
        /// chooses between a full-island and a linear ocean shape.
        /// </summary>
        public IConfig GetConfig() {
            return new ProceduralIslandMapGeneratorConfig() {
                AreaChunksSquaredApprox = AreaChunksSquared,
                MinCellDiameter = new RelTile1i(MinCellDiameter),
                CellSizeGrowthFromStartExp = CellSizeGrowthExp.ToFix32(),
                OceanShape = IsFullIsland ? OceanShape.FullIsland : OceanShape.LinearOcean,
                CellHeightDiffMean = new HeightTilesI(CellHeightDiffMean),
                CellHeightDiffStdDev = new HeightTilesI(CellHeightDiffStdDev),
                DefaultIslandCellSurfaceId = new MapCellSurfaceGeneratorProto.ID(IslandSurfaceId),
                DefaultOceanCellSurfaceId = new MapCellSurfaceGeneratorProto.ID(OceanSurfaceId),
                DefaultCliffMaterialId = new MapCellSurfaceGeneratorProto.ID(CellCliffMaterialId),
            };
        }
    }

    [Serializable]
    public class StaticMapConfig : IIslandMapConfig {

        /// <summary>
        /// Key looked up in StaticIslandMapsRegistry.IslandMaps to find the map's config.
        /// </summary>
        public Base.Terrain.Maps.StaticIslandMap StaticIslandMap;

        public bool EnableErosionSmoothing;
        public float ErosionTerrainInteractionRate = 0.4f;
        public float ErosionCapacityFactor = 0.2f;
        public int ErosionNumPasses = 5;

        public Type GeneratorType => typeof(StaticIslandMapProvider);

        public IConfig GetConfig() {
            // Takes the first registry entry whose key equals the chosen map. If none matches,
            // FirstOrDefault yields a default pair whose Value is null, and the null-conditional
            // call then returns null instead of throwing.
            var mapInfo = Base.Terrain.Maps.StaticIslandMapsRegistry.IslandMaps.FirstOrDefault(x => x.Key == StaticIslandMap);
            return mapInfo.Value?.GetConfig(0);
        }

    }

    [Serializable]
    public class TestingMapConfig : IIslandMapConfig {

        public int ExtraCellsCount;
        public bool ExtraCliff;

        /// <summary>
        /// Unity's Range attribute limits the inspector slider to 1 through 100. The value is
        /// converted to a tile height before use.
        /// </summary>
        [Range(1, 100)]
        public int CliffHeight = 12;
        public Type GeneratorType => typeof(TestMapGenerator);

        /// <summary>
        /// Delegates to the scripted AI's default test map config, passing the extra cell count,
        /// the cliff toggle and the cliff height.
        /// </summary>
        public IConfig GetConfig() {
            return Base.Ai.ScriptedAiConfigs.GetDefaultTestMapConfig(
                 ExtraCellsCount,
                 ExtraCliff,
                 CliffHeight.TilesHigh());
        }
    }

    [Serializable]
    public class SquareMapConfig : IIslandMapConfig {

        public int TerrainWidth = 256;
        public int TerrainHeight = 256;
        public int OceanSize = 64;
        /// <summary>
        /// Parsed by Direction90.FromString. A string it cannot parse leaves a null, which falls
        /// back to the minus-X direction.
        /// </summary>
        public string OceanAtDirection = "-X";

        public int GroundHeight = 2;
        public string SurfaceId = Base.Ids.CellSurfaces.Grass.Value;

        /// <summary>
        /// The forest id is used only when this is set and ForestProtoId is non-empty; otherwise
        /// the generator config gets a null forest id.
        /// </summary>
        public bool EnableForest=false;
        public string ForestProtoId = Base.Ids.Forests.ConiferForest.Value;

        public Type GeneratorType => typeof(SquareMapGenerator);

        public IConfig GetConfig() {
            // Copies the width, height and ocean size unchanged and wraps the ground height and
            // surface id in their typed forms. For example, the defaults give a 256 by 256 terrain
            // with a 64-wide ocean on the minus-X side.
            return new SquareMapGeneratorConfig {
                TerrainWidth = TerrainWidth,
                TerrainHeight = TerrainHeight,
                OceanSize = OceanSize,
                OceanAtDirection = Direction90.FromString(OceanAtDirection) ?? Direction90.MinusX,
                GroundHeight = GroundHeight.TilesHigh(),
                SurfaceProtoId = new MapCellSurfaceGeneratorProto.ID(SurfaceId),
                ForestProtoId = EnableForest&&
                    !string.IsNullOrEmpty(ForestProtoId) ? (Proto.ID?)new Proto.ID(ForestProtoId) : null,
            };
        }
    }

    /// <summary>
    /// Inspector-side toggles for each kind of vehicle and pathability event the debug renderer can
    /// save. GetNewGameConfigs maps each one to the matching static DebugGameRendererConfig
    /// setting.
    /// </summary>
    [Serializable]
    public class DebugRendererConfig {
        public bool VehiclePathFindingSuccesses;
        public bool VehiclePathFindingFailures;
        public bool VehicleStuck;
        public bool VehicleGettingUnstuck;
        public bool VehicleReachabilityResults;
        public bool VehicleHomeUnreachable;
        public bool VehicleFailToReachHome;
        public bool ClearancePathabilityProviderValidationErrors;
    }
}
