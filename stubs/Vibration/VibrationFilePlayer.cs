// Stand-in for the controller vibration-file player (VibrationFileResource, VibrationFilePlayer; no
// controller motor here); only what src/ calls. There is nothing to play on, so the player plays nothing.
public class VibrationFileResource
{
    public VibrationFileResource(byte[] data) { }
}

public class VibrationFilePlayer
{
    public VibrationFilePlayer(VibrationFileResource resource) { }

    public void SetPlayPositionToFileStart() { }

    public void Play() { }

    public void Stop() { }
}
