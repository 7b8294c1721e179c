/*
 * Maps stored piece-set, square-set and hint choices to list indices for a picker, and writes
 * picked indices back to the store. Each change is saved immediately.
 */
using System.Collections.Generic;
using UniRx;

public class SettingsViewModel {
    private SettingsStore settingsStore;
    public readonly List<PieceSet> pieceSets = new List<PieceSet>() {
        PieceSet.Original, PieceSet.Default
    };
    public readonly List<SquareSet> squareSets = new List<SquareSet>() {
        SquareSet.Original, SquareSet.Default
    };
    public readonly List<HintOption> hintOptions = new List<HintOption>() {
        HintOption.Off, HintOption.On
    };
    /// <summary>
    /// List.IndexOf returns -1 when the stored value is not in the list, so callers can receive -1
    /// here.
    /// </summary>
    public int chosenPieceSetIndex { get { return pieceSets.IndexOf(settingsStore.pieceSet); } }
    public int chosenSquareSetIndex { get { return squareSets.IndexOf(settingsStore.squareSet); } }
    public int chosenHintIndex { get { return hintOptions.IndexOf(settingsStore.hintOption); } }

    public SettingsViewModel(SettingsStore settingsStore) {
        this.settingsStore = settingsStore;
    }
    public void PieceSetIndexChanged(int index) {
        // The index must be 0 to Count-1, here 0 or 1. Any other value throws
        // ArgumentOutOfRangeException before the store is changed.
        var pieceSet = pieceSets[index];
        settingsStore.pieceSet = pieceSet;
        settingsStore.Save();
    }
    public void SquareSetIndexChanged(int index) {
        var squareSet = squareSets[index];
        settingsStore.squareSet = squareSet;
        settingsStore.Save();
    }
    public void HintIndexChanged(int index) {
        var hintOption = hintOptions[index];
        settingsStore.hintOption = hintOption;
        settingsStore.Save();
    }
}
