/// <summary>
/// Which tutorial a TutorialManager runs; the tutorial scene sets Intro.
/// </summary>
public enum TutorialType
{
    Intro,
    Camp,
    InGame,
    SelectPower,
    SecondSpell
}
