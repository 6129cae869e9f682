// Does Unity's part: fills the component from inspector values given as JSON, wakes it and
// prints the configs a new game starts with, one line each.
using System;
using Brarario.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

var settings = new JsonSerializerSettings() { Converters = { new StringEnumConverter() } };
var debugConfig = new GameDebugConfigMb();
if (args.Length > 0) {
    JsonConvert.PopulateObject(args[0], debugConfig, settings);
}
debugConfig.Awake();
try {
    foreach (var config in debugConfig.GetNewGameConfigs()) {
        Console.WriteLine($"{config.GetType().Name} {JsonConvert.SerializeObject(config, settings)}");
    }
    return 0;
}
catch (Exception e) {
    Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}");
    return 1;
}
finally {
    PlayerPrefs.Save();
}
