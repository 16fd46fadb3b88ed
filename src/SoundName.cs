/// <summary>
/// Member names are the names of the AudioClips that SoundManager loads.
/// </summary>
public enum SoundName
{
    BGM,
    BoxClicked_1,
    BoxClicked_2,
}
