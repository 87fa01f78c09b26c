/// <summary>
/// Something that starts and stops pulsing and says whether it should pulse.
/// </summary>
public interface IPulser
{
    bool IsPulsate { get; set; }

    void StartPulsation();
    void StopPulsation();
    bool NeedPulsate();
}
