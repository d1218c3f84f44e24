using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A run of the example: commands in, what it prints out.
public class Game : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public readonly Session session;

    public Game()
    {
        Console.SetOut(output);
        session = new Session();
    }

    // what was printed since the last run, this run's commands included
    public string Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            session.Run(line);
        }
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        Assert.DoesNotContain("Exception", printed);
        return printed;
    }

    // a board with the players' turn begun
    public static Game Level(string load = "LoadTutorial1")
    {
        var game = new Game();
        game.Run("press MainMenu." + load, "wait 0.1", "press TurnManager.StartGame", "wait 1.2");
        return game;
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public TacticsMove Unit(string name)
    {
        TurnManager turns = Find<TurnManager>();
        return turns.playersList.Concat(turns.npcsList).First(u => u.name == name);
    }

    public void Dispose() => Console.SetOut(console);
}
