/*
 * Serializable user preferences; audio and hints start on, with the Original square set.
 */
using System;

[Serializable]
public class UserSettings
{
    public bool hasAcceptedGDPR;
    public bool isAudioEnabled = true;
    public PieceSet pieceSet;
    public SquareSet squareSet = SquareSet.Original;
    public HintOption hintOption = HintOption.On;
}
