// Stand-in for the controller vibration-file player (VibrationFileResource, VibrationFilePlayer; no
// controller motor here); only what src/ calls. The player keeps its file and where it is, and plays nothing.
public class VibrationFileResource
{
    public VibrationFileResource(byte[] data) { Data = data ?? new byte[0]; }

    public byte[] Data { get; private set; }
}

public class VibrationFilePlayer
{
    readonly VibrationFileResource m_Resource;
    int m_Position;
    bool m_Playing;

    public VibrationFilePlayer(VibrationFileResource resource) { m_Resource = resource; }

    public void SetPlayPositionToFileStart() { m_Position = 0; }

    public void Play() { m_Playing = true; }

    public void Stop() { m_Playing = false; }
}
