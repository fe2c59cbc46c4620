using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scenes and drives them with typed input, as the program does.</summary>
static class Play
{
    public static void Scene(string name, int seed = 1) => Program.Start(name, seed);

    public static void Input(string command) => Program.Run(command);

    public static GameObject Find(string name) => Host.Objects.First(go => go.name == name);

    public static T Find<T>() => All<T>().First();

    public static IEnumerable<T> All<T>() => Host.Objects.Select(go => go.GetComponent<T>()).Where(c => c != null);
}
