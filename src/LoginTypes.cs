/// <summary>
/// Three values, Google, Steam and WebGL, numbered 0 to 2.
/// </summary>
public enum LoginTypes
{
    Google,
    Steam,
    WebGL
}
