/*
 * Supplies the Base mod's config and ids, the scripted-AI playthrough pieces and the registry of
 * static island maps. The stage enum drives both the list of AI actions, whose Stage ints come
 * from casting each value, and the stage indexes a ScriptedAiPlayerConfig refers to.
 * StaticIslandMapsRegistry maps a StaticIslandMap value to an info object whose GetConfig turns
 * the enum name and a seed into a StaticIslandMapProviderConfig.
 */
using System;
using System.Collections.Generic;
using Brarario.Collections;
using Brarario.Core;
using Brarario.Core.Ai.Scripted;
using Brarario.Core.Map;
using Brarario.Core.Prototypes;

namespace Brarario.Base {
    public class BaseModConfig : IConfig {
        public bool BuildStartingFactory;
        public string MapRandomSeed;
    }

    public static class Ids {
        public static class CellSurfaces {
            public static readonly MapCellSurfaceGeneratorProto.ID Grass = new MapCellSurfaceGeneratorProto.ID("Grass");
            public static readonly MapCellSurfaceGeneratorProto.ID Rock = new MapCellSurfaceGeneratorProto.ID("Rock");
        }

        public static class TerrainMaterials {
            public static readonly Proto.ID Rock = new Proto.ID("Rock");
        }

        public static class Forests {
            public static readonly Proto.ID ConiferForest = new Proto.ID("ConiferForest");
        }
    }
}

namespace Brarario.Base.Ai {
    /// <summary>
    /// Stages of the scripted playthrough, in play order.
    /// </summary>
    public enum ScriptedAiStage {
        Start,
        BuildFactory,
        Expand,
    }

    public class ScriptedAiStageAction : IScriptedAiPlayerAction {
        public int Stage { get; }

        public ScriptedAiStageAction(ScriptedAiStage stage) {
            // Cast to int because IScriptedAiPlayerAction carries the stage as an int: Start gives
            // 0, BuildFactory 1 and Expand 2.
            Stage = (int)stage;
        }
    }

    public static class ScriptedAiActionsGenerator {
        /// <summary>
        /// Adds the playthrough's actions to the given list, in stage order.
        /// </summary>
        public static void CreateGamePlaythroughActions(Lyst<IScriptedAiPlayerAction> actions) {
            // Enum.GetValues returns the values sorted by value, so actions come in declaration
            // order. The list is only appended to, so any entries already in it stay in front.
            foreach (ScriptedAiStage stage in Enum.GetValues(typeof(ScriptedAiStage))) {
                actions.Add(new ScriptedAiStageAction(stage));
            }
        }
    }

    public static class ScriptedAiConfigs {
        public static ScriptedAiPlayerConfig GetScriptedAiPlayerConfigForDefaultTestMap() {
            // Every field is left at its default, so Actions is null and both stage ints are 0.
            return new ScriptedAiPlayerConfig();
        }

        public static TestMapGeneratorConfig GetDefaultTestMapConfig(int extraCellsCount, bool extraCliff, HeightTilesI cliffHeight) {
            return new TestMapGeneratorConfig() {
                ExtraCellsCount = extraCellsCount,
                ExtraCliff = extraCliff,
                CliffHeight = cliffHeight,
            };
        }
    }
}

namespace Brarario.Base.Terrain.Maps {
    /// <summary>
    /// The static maps that ship with the game.
    /// </summary>
    public enum StaticIslandMap {
        StartingIsland,
    }

    public class StaticIslandMapInfo {
        public readonly StaticIslandMap Map;

        public StaticIslandMapInfo(StaticIslandMap map) {
            Map = map;
        }

        public IConfig GetConfig(int seed) {
            // MapName is the enum member's name, so StartingIsland gives "StartingIsland".
            return new StaticIslandMapProviderConfig() { MapName = Map.ToString(), Seed = seed };
        }
    }

    public static class StaticIslandMapsRegistry {
        /// <summary>
        /// A StaticIslandMap value with no entry here has no info. The indexer throws
        /// KeyNotFoundException for it, so lookups of arbitrary values need TryGetValue or
        /// ContainsKey.
        /// </summary>
        public static readonly IReadOnlyDictionary<StaticIslandMap, StaticIslandMapInfo> IslandMaps =
            new Dictionary<StaticIslandMap, StaticIslandMapInfo>() {
                [StaticIslandMap.StartingIsland] = new StaticIslandMapInfo(StaticIslandMap.StartingIsland),
            };
    }
}
