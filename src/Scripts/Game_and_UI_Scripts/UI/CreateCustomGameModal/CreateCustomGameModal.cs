/*
 * Turns choices from the create-game pickers into either a local game request or an online
 * matchmaking request, each pushed through its own subject. It also reports whether a game slot is
 * free and whether more can be bought. The option lists define what each picker index means, and
 * TimerSettingStrings yields labels in the same order as timerSettings. The remaining types are
 * collection view cells that show a square button with an image or text, and data sources that
 * make one such cell per list entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravaNex.UIKit;
using UniRx;

public class CreateCustomGameViewModel
{
    // Output
    public Subject<Unit> getMoreSlotsTapped = new Subject<Unit>();
    private readonly PurchasesStore purchaseStore;
    private readonly GameRepository gameRepository;
    private readonly Random random;

    public Subject<Tuple<GameModel.PlayerColor, MatchSettings>> createLocalGameInitiated = new Subject<Tuple<GameModel.PlayerColor, MatchSettings>>();
    public Subject<MatchmakingConfiguration> createOnlineGameInitiated = new Subject<MatchmakingConfiguration>();

    /// <summary>
    /// Order matters: timerIndex in CreateGameTapped and the labels from TimerSettingStrings both
    /// refer to positions in this list.
    /// </summary>
    private readonly List<TimerSetting> timerSettings = new List<TimerSetting> {
            TimerSetting.t_fisher_5_5,
            TimerSetting.t_fisher_15_10,
            TimerSetting.t_correspondence_24h
        };
    public readonly List<LocationScopeSetting> locationScopeSettings = new List<LocationScopeSetting>() { LocationScopeSetting.Local, LocationScopeSetting.Online };
    public readonly List<ColoringSetting> boardColoringSettings = new List<ColoringSetting>() { ColoringSetting.Random, ColoringSetting.Pattern };
    /// <summary>
    /// The middle entry, Undefined, means a random side for local games; online it is passed on
    /// unresolved.
    /// </summary>
    public List<PlayerColorSetting> playerColorSettings = new List<PlayerColorSetting>() { PlayerColorSetting.White, PlayerColorSetting.Undefined, PlayerColorSetting.Black };
    public List<bool> rankedSettings = new List<bool> { false, true };

    public CreateCustomGameViewModel(PurchasesStore purchaseStore, GameRepository gameRepository, Random random)
    {
        this.purchaseStore = purchaseStore;
        this.gameRepository = gameRepository;
        this.random = random;
    }

    public IObservable<bool> isSlotAvailable
    {
        get
        {
            // CombineLatest emits nothing until both sources have emitted once, then re-evaluates
            // when either changes. For example, 3 available and 3 taken gives false, while 4 and 3
            // gives true. Each read of the property builds a new chain.
            return purchaseStore.availableSlotsUpdated.CombineLatest(
                gameRepository.TakenSlots(),
                (availableSlots, takenSlots) => availableSlots > takenSlots
            );
        }
    }
    public IObservable<bool> canBuySlot
    {
        get
        {
            // The emitted count is ignored; each emission only re-reads unlocked10Slots, so the
            // result stays true until that flag is set.
            return purchaseStore.availableSlotsUpdated.Select(availableSlots => !purchaseStore.unlocked10Slots);
        }
    }

    /// <summary>
    /// Each index picks the entry at that position in its list. For example, (0, 1, 0, 1, 0) means
    /// Local, Fischer 15+10, Random coloring, Undefined color and unranked. An index outside a list
    /// throws ArgumentOutOfRangeException from the list indexer.
    /// </summary>
    public void CreateGameTapped(int locationScopeIndex, int timerIndex, int boardColoringIndex, int playerColorIndex, int rankedIndex)
    {
        CreateGameTapped(
            locationScopeSettings[locationScopeIndex],
            timerSettings[timerIndex],
            boardColoringSettings[boardColoringIndex],
            playerColorSettings[playerColorIndex],
            rankedSettings[rankedIndex]
        );
    }
    public void CreateGameTapped(LocationScopeSetting locationScope, TimerSetting timerSetting, ColoringSetting boardColoringSetting, PlayerColorSetting playerColorSetting, bool ranked)
    {
        // Only Local builds a local game; every other value goes to matchmaking.
        switch (locationScope)
        {
            case LocationScopeSetting.Local:
                // The local path resolves the color now and drops the ranked flag, which only the
                // online configuration carries.
                GameModel.PlayerColor playerColor = PlayerColorFromOption(playerColorSetting);
                MatchSettings matchSettings = new MatchSettings(timerSetting, boardColoringSetting);
                createLocalGameInitiated.OnNext(new Tuple<GameModel.PlayerColor, MatchSettings>(playerColor, matchSettings));
                break;
            default:
                // The preferred color stays a PlayerColorSetting here, so Undefined is passed on
                // as is.
                MatchmakingConfiguration matchmakingConfiguration = new MatchmakingConfiguration(boardColoringSetting, playerColorSetting, timerSetting, ranked);
                createOnlineGameInitiated.OnNext(matchmakingConfiguration);
                break;
        }
    }

    public List<String> TimerSettingStrings()
    {
        // For example, the three presets give "5 min\n+\n5 sec", "15 min\n+\n10 sec" and "24h".
        return Enumerable.Range(0, timerSettings.Count).Select(index => TimerSettingToString(timerSettings[index])).ToList();
    }

    private String TimerSettingToString(TimerSetting timerSetting)
    {
        TimeSpan time = TimeSpan.FromMinutes(timerSetting.time);
        // From 60 minutes up, the label is whole days in hours plus the hour part. For example,
        // 1440 minutes is 1 day and 0 hours, so 24 + 0 followed by "h" gives "24h". Below 60 the
        // label is the minutes part, so 5 gives "5 min".
        String text = time >= TimeSpan.FromMinutes(60.0) ? TimeSpan.FromDays(time.Days).TotalHours + time.Hours + "h" : time.Minutes + " min";
        if (timerSetting.increment > 0)
        {
            // The line breaks stack the increment under the time across three lines.
            text += "\n+\n" + timerSetting.increment + " sec";
        }
        return text;
    }

    private GameModel.PlayerColor PlayerColorFromOption(PlayerColorSetting colorSetting)
    {
        switch (colorSetting)
        {
            case PlayerColorSetting.Black:
                return GameModel.PlayerColor.Black;
            case PlayerColorSetting.White:
                return GameModel.PlayerColor.White;
            case PlayerColorSetting.Undefined:
                // Random.Next returns a non-negative int, so an even value picks White and an odd
                // one picks Black.
                return random.Next() % 2 == 0 ? GameModel.PlayerColor.White : GameModel.PlayerColor.Black;
            default:
                // Any other setting falls back to White.
                return GameModel.PlayerColor.White;
        }
    }
}

public class CustomGameSettingCellWithImage : CollectionViewCell
{
    private UnityEngine.UI.Image squareButton;
    private UnityEngine.UI.Image buttonImage;
    public override void Initialize()
    {
        base.Initialize();

        backgroundColor = ThemeColor.clear;
        squareButton = UIObject.CreateUIElementWithComponent<UnityEngine.UI.Image>("SquareButton");
        squareButton.rectTransform.SetParent(rectTransform);
        squareButton.sprite = Bundle.SpriteFor(BundleImage.createGameSquareButton);
        buttonImage = UIObject.CreateUIElementWithComponent<UnityEngine.UI.Image>("Image");
        buttonImage.rectTransform.SetParent(rectTransform);
        buttonImage.rectTransform.AnchorTo(ReferencePoint.Center);
        // The inner image stays invisible until SetupWith gives it a sprite and a white tint.
        buttonImage.color = ThemeColor.clear;

        var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetupWith(BundleImage bundleImage)
    {
        buttonImage.sprite = Bundle.SpriteFor(bundleImage);
        buttonImage.color = ThemeColor.white;
    }

    private void UpdateLayout()
    {
        // Both images take their sprite's native size. The square is moved 6 units down from the
        // cell's center, while the inner image stays centered.
        squareButton.rectTransform.SetDimensionValues(squareButton.sprite.rect.size);
        squareButton.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, rectTransform, new UnityEngine.Vector2(0, -6f));
        buttonImage.rectTransform.SetDimensionValues(buttonImage.sprite.rect.size);
    }
}

public class GameSettingCollectionViewDataSourceImages : ICollectionViewDataSource
{
    List<BundleImage> imageList;
    public GameSettingCollectionViewDataSourceImages(List<BundleImage> imageList)
    {
        this.imageList = imageList;
    }
    public CollectionViewCell CellForIndexInCollectionView(CollectionView collectionView, int index)
    {
        // A new cell is built on each call, and index must be within imageList.
        var cell = UIObject.CreateUIElement<CustomGameSettingCellWithImage>();
        cell.SetupWith(imageList[index]);
        return cell;
    }

    public int NumberOfItemsForCollectionView(CollectionView collectionView)
    {
        return imageList.Count;
    }
}

public class CustomGameSettingCellWithText : CollectionViewCell
{
    private UnityEngine.UI.Image squareButton;
    private TMPro.TextMeshProUGUI buttonText;
    public override void Initialize()
    {
        base.Initialize();

        backgroundColor = ThemeColor.clear;
        squareButton = UIObject.CreateUIElementWithComponent<UnityEngine.UI.Image>("SquareButton");
        squareButton.rectTransform.SetParent(rectTransform);
        squareButton.sprite = Bundle.SpriteFor(BundleImage.createGameSquareButton);
        var fontSize = 35f;
        buttonText = UIObject.CreateUIElementWithComponent<TMPro.TextMeshProUGUI>("Text");
        buttonText.rectTransform.SetParent(rectTransform);
        buttonText.font = Bundle.FontAssetFor(BundleFont.calibriBold);
        // Auto sizing shrinks the text from 35 down to as small as 1 so it fits the 110×110 box
        // set in UpdateLayout.
        buttonText.enableAutoSizing = true;
        buttonText.fontSizeMin = 1;
        buttonText.fontSize = fontSize;
        buttonText.fontSizeMax = fontSize;
        // Negative line spacing equal to the font size pulls the lines together, which matters for
        // the three-line timer labels.
        buttonText.lineSpacing = -fontSize;
        buttonText.alignment = TMPro.TextAlignmentOptions.Center;
        buttonText.color = ThemeColor.blue;

        var layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
        layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetupWith(String text)
    {
        buttonText.text = text;
    }
    private void UpdateLayout()
    {
        squareButton.rectTransform.SetDimensionValues(squareButton.sprite.rect.size);
        squareButton.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, rectTransform, new UnityEngine.Vector2(0, -6f));
        buttonText.rectTransform.SetDimensionValues(new UnityEngine.Vector2(110, 110));
    }
}

public class GameSettingCollectionViewDataSourceStrings : ICollectionViewDataSource
{
    List<String> stringList;
    public GameSettingCollectionViewDataSourceStrings(List<String> stringList)
    {
        this.stringList = stringList;
    }
    public CollectionViewCell CellForIndexInCollectionView(CollectionView collectionView, int index)
    {
        // One new cell per call, with its text taken from the entry at index, which must be within
        // stringList.
        var cell = UIObject.CreateUIElement<CustomGameSettingCellWithText>();
        cell.SetupWith(stringList[index]);
        return cell;

    }

    public int NumberOfItemsForCollectionView(CollectionView collectionView)
    {
        return stringList.Count;
    }
}
