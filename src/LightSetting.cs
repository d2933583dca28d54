/// <summary>
/// The room's ambient, fill and key light, saved with each preset (a default value means: no light information).
/// </summary>
public struct LightSetting
{
    public float AmbientLightIntensity { get; }
    public float FillLightIntensity { get; }
    public float KeyLightIntensity { get; }
    public bool FillLightIsOn { get; set; }
    public bool KeyLightIsOn { get; set; }

    public LightSetting(float ambientLightIntensity, float fillLightIntensity, float keyLightIntensity, bool fillLightIsOn, bool keyLightIsOn)
    {
        AmbientLightIntensity = ambientLightIntensity;
        FillLightIntensity = fillLightIntensity;
        KeyLightIntensity = keyLightIntensity;
        FillLightIsOn = fillLightIsOn;
        KeyLightIsOn = keyLightIsOn;
    }
}
