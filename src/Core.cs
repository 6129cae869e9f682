/*
 * Declares the configs handed to a new game. Each is a plain holder of public fields tagged by the
 * empty IConfig interface, so a game tells them apart by runtime type. Several hold a Type naming
 * the generator class to run, and the typed ID structs name prototypes by string.
 * DebugGameRenderer and DebugGameRendererConfig are static, so their values are process-wide and
 * stay as set until written again.
 */
using System;
using Brarario.Collections.ImmutableCollections;
using Brarario.Core.Prototypes;

namespace Brarario.Core {
    /// <summary>
    /// A config handed to a new game.
    /// </summary>
    public interface IConfig {
    }

    public class CoreModConfig : IConfig {
        public bool DisableSimulationBackgroundThread;
        public bool DisableTerrainPhysics;
        public bool DisableTerrainSurfaceSimulation;
        public bool DisablePathFinding;
        public bool ShouldUnlockAllProtosOnInit;
        public bool LogCommandsAsCSharp;
        public bool IsInstaBuildEnabled;
        public bool IsGodModeEnabled;
        public bool DeterminismValidationEnabled;
        /// <summary>
        /// Stored as a Duration although it counts simulation steps. The tests compare its Ticks
        /// with the tick count set on the debug component.
        /// </summary>
        public Duration DeterminismValidationFrequencySteps;
        public bool DeterminismDisableCommandsForwarding;
        public bool SaveTraceOnSimOvertime;
        /// <summary>
        /// Also a Duration: a half-minute period is 300 ticks at ten ticks per second.
        /// </summary>
        public Duration SaveTimingLogPeriod;
        public bool AlwaysSunny;
    }

    public static class DebugGameRenderer {
        /// <summary>
        /// Static, so enabling it for one game leaves it on for every later game in the same
        /// process until SetEnabled(false) is called.
        /// </summary>
        public static bool IsEnabled { get; private set; }

        public static void SetEnabled(bool isEnabled) {
            IsEnabled = isEnabled;
        }
    }

    /// <summary>
    /// What the debug renderer saves.
    /// </summary>
    public static class DebugGameRendererConfig {
        /// <summary>
        /// Plain static fields with no reset. Each keeps its last written value.
        /// </summary>
        public static bool SaveVehiclePathFindingSuccesses;
        public static bool SaveVehiclePathFindingFailures;
        public static bool SaveVehicleIdleTooLong;
        public static bool SaveVehicleGettingUnstuck;
        public static bool SaveVehicleReachabilityResults;
        public static bool SaveVehicleHomeUnreachable;
        public static bool SaveVehicleFailToReachHome;
        public static bool SaveClearancePathabilityProviderValidationErrors;
    }
}

namespace Brarario.Core.Entities {
}

namespace Brarario.Core.Entities.Dynamic {
}

namespace Brarario.Core.Factory {
}

namespace Brarario.Core.Game {
    public enum GameDifficultyPreset {
        Normal,
    }

    public class GameDifficultyConfig : IConfig {
        public GameDifficultyPreset Preset;

        public static GameDifficultyConfig CreateConfigFor(GameDifficultyPreset preset) {
            return new GameDifficultyConfig() { Preset = preset };
        }
    }
}

namespace Brarario.Core.Messages.Goals {
    public class TutorialsConfig : IConfig {
        public bool IsEnabled;

        public static TutorialsConfig CreateConfig(bool isEnabled) {
            return new TutorialsConfig() { IsEnabled = isEnabled };
        }
    }
}

namespace Brarario.Core.Terrain {
    public class TerrainManagerConfig : IConfig {
        public int ExtendTerrainByCloningCount;
    }
}

namespace Brarario.Core.Terrain.Generation {
    public class TerrainGeneratorConfig : IConfig {
        /// <summary>
        /// Holds the chunk generator's Type rather than an instance. The field is readonly, so it
        /// is set only in the constructor.
        /// </summary>
        public readonly Type ChunkGeneratorType;

        public TerrainGeneratorConfig(Type chunkGeneratorType) {
            ChunkGeneratorType = chunkGeneratorType;
        }
    }

    public class MapCellTerrainChunkGenerator {
    }
}

namespace Brarario.Core.Prototypes {
    public class Proto {
        /// <summary>
        /// Proto.ID and MapCellSurfaceGeneratorProto.ID are separate struct types, so one cannot be
        /// passed where the other is wanted, even with the same string. A default ID has a null
        /// Value.
        /// </summary>
        public readonly struct ID {
            public readonly string Value;

            public ID(string value) {
                Value = value;
            }
        }
    }

    public class MapCellSurfaceGeneratorProto {
        public readonly struct ID {
            public readonly string Value;

            public ID(string value) {
                Value = value;
            }
        }
    }
}

namespace Brarario.Core.Map {
    public class IslandMapGeneratorConfig : IConfig {
        /// <summary>
        /// Names the map generator class to run. In the tests, the matching map settings come as
        /// the next config in the list.
        /// </summary>
        public readonly Type GeneratorType;

        public IslandMapGeneratorConfig(Type generatorType) {
            GeneratorType = generatorType;
        }
    }

    public enum OceanShape {
        FullIsland,
        LinearOcean,
    }

    public class ProceduralIslandMapGeneratorConfig : IConfig {
        public int AreaChunksSquaredApprox;
        public RelTile1i MinCellDiameter;
        public Fix32 CellSizeGrowthFromStartExp;
        /// <summary>
        /// FullIsland is the first member, so a config left at its default uses it.
        /// </summary>
        public OceanShape OceanShape;
        public HeightTilesI CellHeightDiffMean;
        public HeightTilesI CellHeightDiffStdDev;
        public MapCellSurfaceGeneratorProto.ID DefaultIslandCellSurfaceId;
        public MapCellSurfaceGeneratorProto.ID DefaultOceanCellSurfaceId;
        public MapCellSurfaceGeneratorProto.ID DefaultCliffMaterialId;
    }

    public class StaticIslandMapProviderConfig : IConfig {
        /// <summary>
        /// Name of the static map to load.
        /// </summary>
        public string MapName;
        public int Seed;
    }

    public class TestMapGeneratorConfig : IConfig {
        public int ExtraCellsCount;
        public bool ExtraCliff;
        public HeightTilesI CliffHeight;
    }

    public class SquareMapGeneratorConfig : IConfig {
        public int TerrainWidth;
        public int TerrainHeight;
        public int OceanSize;
        /// <summary>
        /// A struct, so an unset field is default(Direction90), with X and Y both 0, which is not
        /// one of the four directions.
        /// </summary>
        public Direction90 OceanAtDirection;
        public HeightTilesI GroundHeight;
        public MapCellSurfaceGeneratorProto.ID SurfaceProtoId;
        /// <summary>
        /// Null when the square map gets no forest id. In the tests this happens when the forest
        /// flag is off or its id is empty.
        /// </summary>
        public Proto.ID? ForestProtoId;
    }

    public class ProceduralIslandMapGenerator {
    }

    public class StaticIslandMapProvider {
    }

    public class TestMapGenerator {
    }

    public class SquareMapGenerator {
    }
}

namespace Brarario.Core.Ai.Scripted {
    public interface IScriptedAiPlayerAction {
        /// <summary>
        /// The playthrough stage, as an int since Core does not know the stages.
        /// </summary>
        int Stage { get; }
    }

    public class ScriptedAiPlayerConfig : IConfig {
        /// <summary>
        /// Assigning an ImmutableArray does not copy it, so configs given the same array share it.
        /// </summary>
        public ImmutableArray<IScriptedAiPlayerAction> Actions;
        /// <summary>
        /// Stage indexes as ints, matching IScriptedAiPlayerAction.Stage. The tests expect
        /// TerminateAfterStage to be -1 in their setup.
        /// </summary>
        public int StartAtStage;
        public int TerminateAfterStage;
    }
}
