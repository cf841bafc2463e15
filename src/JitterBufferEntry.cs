/*
 * Holds one buffered state update packet: its header, counts, and per-cube arrays for ids, change
 * flags, baselines, states and deltas, for storage in a 32-bit sequence buffer. The constructor
 * allocates nothing, so Initialize must be called before any array is used.
 */
using Network;
using UnityEngine;

public class JitterBufferEntry : Network.ISequenceBuffer32Entry
{
    public PacketHeader packetHeader;

    public int numAvatarStates = 0; 
    public int numStateUpdates = 0;

    protected MultiplayerContextConfiguration configuration;

    public int[] cubeIds;

    public bool[] notChanged;
    public bool[] hasDelta;
    public bool[] perfectPrediction;
    public bool[] hasPredictionDelta;
    public ushort[] baselineSequence;

    public CubeState[] cubeState;
    public CubeDelta[] cubeDelta;
    public CubeDelta[] predictionDelta;

    public JitterBufferEntry()
    {
    }

    /// <summary>
    /// Sizes every per-cube array to NumCubes, enough for a packet that updates every cube, and
    /// zeroes both counts, so reinitialising replaces every array.
    /// </summary>
    public void Initialize(MultiplayerContextConfiguration configuration)
    {
        this.configuration = configuration;

        numAvatarStates = 0;
        numStateUpdates = 0;
        cubeIds = new int[configuration.NumCubes];
        notChanged = new bool[configuration.NumCubes];
        hasDelta = new bool[configuration.NumCubes];
        perfectPrediction = new bool[configuration.NumCubes];
        hasPredictionDelta = new bool[configuration.NumCubes];
        baselineSequence =  new ushort[configuration.NumCubes];
        cubeState = new CubeState[configuration.NumCubes];
        cubeDelta = new CubeDelta[configuration.NumCubes];
        predictionDelta = new CubeDelta[configuration.NumCubes];
    }
}
