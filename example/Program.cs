// Starts the game at its first scene and runs the commands read from standard input, one a line.
Game.Boot();
string line;
while (!UnityEngine.Engine.quitRequested && (line = Console.ReadLine()) != null)
{
    try
    {
        string output = Game.Run(line);
        if (output != "")
            Console.WriteLine(output);
    }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine(e.Message);
    }
}
Console.WriteLine(UnityEngine.Engine.quitRequested ? "The game quit." : "");
