using System;
using Brarario.Core;

namespace Brarario.Unity {
    public enum IslandMapType {
        ProceduralIslandMap,
        StaticMap,
        TestingMap,
        SquareMap,
    }

    /// <summary>
    /// A map setup that can be picked in the inspector.
    /// </summary>
    public interface IIslandMapConfig {
        Type GeneratorType { get; }

        IConfig GetConfig();
    }

    public class UnityModConfig : IConfig {
        public bool DisableUi;
        public bool DisableTerrainRendering;
        public bool IncludeGenLayoutForEntities;
        public Duration AutoScreenshotTakeInterval;
    }
}
