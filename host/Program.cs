// The start of the game here: builds the machine screen (Scene) and turns typed commands into
// presses on its buttons, printing what the screen shows after each.
using System;
using System.IO;
using System.Linq;

public static class Program
{
    private const string HELP = "Commands: spin, bet+, bet-, auto, turbo, info, challenge, daily, press <dialog button>, quit. Several on one line press one after another, e.g. \"spin spin\" spins and skips.";

    public static int Main(string[] args)
    {
        // Each option is read as a "--name value" pair, and a missing one takes the default shown
        // here; for example, with no --machine the Classic machine is played.
        string machine = Option(args, "--machine", "Classic");
        string data = Option(args, "--data", "data");
        string save = Option(args, "--save", "save");
        string seedText = Option(args, "--seed", null);
        // uint.Parse throws on a --seed that is not an unsigned whole number, so a bad seed stops
        // the run here, before anything is built.
        uint? seed = seedText == null ? (uint?)null : uint.Parse(seedText);
        PlatformConstants.REMOTE_GAME_BASE = Option(args, "--remote", PlatformConstants.REMOTE_GAME_BASE);
        string mission = Option(args, "--mission", null);
        ConfigManager.Instance.DataFolder = data;
        if (ConfigManager.IsBonusGame(machine))
        {
            Console.Error.WriteLine(machine + " is a bonus game, not a slot machine.");
            return 1;
        }
        // A machine is known by its sheet in the data folder: "--machine Classic --data data"
        // needs data/Classic.xls.
        if (!File.Exists(Path.Combine(data, machine + ".xls")))
        {
            Console.Error.WriteLine("Unknown machine " + machine + ": " + data + " has no " + machine + ".xls.");
            return 1;
        }
        if (mission != null && !MissionManager.Instance.Missions.Any(m => m.Name == mission))
        {
            // The message lists every mission name so the user can retype the option.
            Console.Error.WriteLine("Unknown mission " + mission + ": the missions are " + string.Join(", ", MissionManager.Instance.Missions.Select(m => m.Name)) + ".");
            return 1;
        }

        Scene scene = Scene.Build(data, save, machine, seed, mission);
        Console.WriteLine(HELP);
        Console.WriteLine(scene.Describe());
        // Errors raised while building and running the first frame print before the first prompt.
        ReportErrors();

        string line;
        // Console.ReadLine returns null at the end of input, which leaves the loop and still
        // reaches the save below, as quit does.
        while ((line = Prompt()) != null)
        {
            // Spaces, commas and semicolons all separate commands, and empty pieces are dropped,
            // so "spin,, spin" is two spins.
            string[] commands = line.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            // The commands before a quit run first.
            int quit = Array.IndexOf(commands, "quit");
            // A quit that comes first ends at once, with no screen printed.
            if (quit == 0)
            {
                break;
            }
            // Example: "spin bet+ quit spin" finds quit at index 2, runs spin and bet+, prints the
            // screen and then leaves at the quit check below; the spin after quit never runs.
            commands = quit > 0 ? commands.Take(quit).ToArray() : commands;

            for (int i = 0; i < commands.Length; i++)
            {
                // The press command takes the next word as its button and uses it up through ++i;
                // a press that ends the line has no button, falls to Press and is reported as
                // unknown.
                if (commands[i] == "press" && i + 1 < commands.Length)
                {
                    if (!scene.PressDialogButton(commands[++i]))
                    {
                        Console.WriteLine("No dialog button " + commands[i] + ".");
                    }
                }
                else if (!Press(scene, commands[i]))
                {
                    Console.WriteLine("Unknown command " + commands[i] + ". " + HELP);
                }
                // A press followed by another is let play for a moment only, so the next one can
                // land while it shows.
                for (int frame = 0; i < commands.Length - 1 && frame < 10; frame++)
                {
                    // The test on i gives frames only to commands that have another after them,
                    // ten frames or a sixth of a second at Scene.FRAME; the last command is left
                    // to RunUntilIdle.
                    scene.Step();
                }
            }

            // A dialog that opens while a spin shows stops it half way: the screen is printed too.
            if (scene.RunUntilIdle(10, view => Console.WriteLine(scene.Describe(view))) == 0 || scene.Root.Queue.IsRunning)
            {
                // The screen also prints when no spin showed, as after a bet change, or when spins
                // still run after the ten allowed, so every line of input ends with the current
                // screen.
                Console.WriteLine(scene.Describe());
            }
            ReportErrors();
            if (quit > 0)
            {
                break;
            }
        }

        // Saving writes Player.json to the save folder, then the missions and challenges.
        UserManager.Instance.Save(true);
        return 0;
    }

    private static string Prompt()
    {
        Console.Write("> ");
        return Console.ReadLine();
    }

    private static bool Press(Scene scene, string command)
    {
        switch (command)
        {
            case "spin":
                // A known command counts as handled whatever its button's Press returns, so a
                // press the screen ignores is not reported as an unknown command.
                return scene.BottomUI.SpinButton.Press() || true;
            case "bet+":
                return scene.BottomUI.BetAddButton.Press() || true;
            case "bet-":
                return scene.BottomUI.BetSubtractButton.Press() || true;
            case "auto":
                return scene.BottomUI.AutoSpinCheckbox.Press() || true;
            case "info":
                return scene.BottomUI.InfoButton.Press() || true;
            case "challenge":
                return scene.BottomUI.ChallengeUI.Press() || true;
            case "daily":
                return scene.BottomUI.DailyChallenge.Press() || true;
            case "turbo":
                // Turbo has no button in this screen, so the command flips the root's flag
                // directly.
                scene.Root.TurboMode = !scene.Root.TurboMode;
                return true;
            default:
                return false;
        }
    }

    private static void ReportErrors()
    {
        // Every exception gathered in UnityLoop.Exceptions goes to standard error; the list is
        // then emptied so that each error prints only once.
        foreach (Exception e in UnityEngine.UnityLoop.Exceptions)
        {
            Console.Error.WriteLine("Error: " + e);
        }
        UnityEngine.UnityLoop.Exceptions.Clear();
    }

    private static string Option(string[] args, string name, string fallback)
    {
        int index = Array.IndexOf(args, name);
        // A name given as the last argument has no value and gets the fallback; if the name
        // appears twice, Array.IndexOf finds the first one.
        return index >= 0 && index + 1 < args.Length ? args[index + 1] : fallback;
    }
}
