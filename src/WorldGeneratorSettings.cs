//Imported with `using static` by PlayerUIRoot and ProgressionUIRoot, which use nothing from it
public static class WorldGeneratorSettings
{
}
