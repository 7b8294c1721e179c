/*
 * Builds the create-game form. Four horizontally scrolling option rows are stacked in a one-column
 * grid behind a selection frame, with an accept button under the frame. Initialize creates the
 * rows and the button without data. SetUpWith must follow: it fills each row from the view model's
 * setting lists and links the rows to the parent scroll view. On accept it passes each row's
 * focused index to CreateGameTapped. UpdateLayout pads every row so its focused cell sits at the
 * horizontal centre, where the frame is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravaNex.UIKit;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CreateCustomGameView : View
{
    ///<summary>
    ///<para> - All of CreateCustomGameView parts -</para>
    ///<para> - Draws the scroll menu to be used as game creation view.</para>
    ///<para> - With Build and configurations made in function Initialize(). Set up in function SetUpWith</para>
    ///<para> - See in function SetUpWith</para>
    ///<para> -> User interactions (Accepting new game by pressing)</para>
    ///<para> -> Observables, see in : SetUpWith()</para>
    ///</summary>

    private BravaNex.UIKit.FullControlLayoutGroup layoutController;

    /// <summary>
    /// Set in SetUpWith and read by the accept click handler.
    /// </summary>
    private CreateCustomGameViewModel viewModel;

    private Button acceptButton;

    private ColourChessCollectionView collectionViewGameScope;
    private ColourChessCollectionView collectionViewTimerOptions;
    private ColourChessCollectionView collectionViewBoardColoring;
    private ColourChessCollectionView collectionViewRanked;
    /// <summary>
    /// Filled by CreateCollectionView in creation order: scope, timer, board coloring, ranked.
    /// UpdateLayout and SetUpWith apply settings to every entry.
    /// </summary>
    private List<ColourChessCollectionView> collectionViewList = new List<ColourChessCollectionView>();

    private View collectionViewsContainer;
    private GridLayoutGroup collectionViewsLayoutGroup;

    private Image selectionFrame;

    /// <summary>
    /// Side length of each option cell; it sets the cell size, focal radius, row padding and row
    /// spacing.
    /// </summary>
    private int optionSquareSize = 130;

    public override void Initialize()
    {
        base.Initialize();

        backgroundColor = ThemeColor.clear;

        selectionFrame = UIObject.CreateUIElementWithComponent<Image>();
        selectionFrame.rectTransform.SetParent(this.rectTransform);
        selectionFrame.sprite = Bundle.SpriteFor(BundleImage.createGameSelectionFrame);
        selectionFrame.type = Image.Type.Sliced;
        selectionFrame.color = ThemeColor.whiteSelectionFrame;

        collectionViewsContainer = UIObject.CreateUIElement<View>("CollectionViews");
        collectionViewsContainer.rectTransform.SetParent(this.rectTransform);
        collectionViewsContainer.backgroundColor = Color.clear;

        collectionViewsLayoutGroup = collectionViewsContainer.gameObject.AddComponent<GridLayoutGroup>();
        collectionViewsLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        collectionViewsLayoutGroup.constraintCount = 1;

        collectionViewGameScope = CreateCollectionView();
        collectionViewTimerOptions = CreateCollectionView();
        collectionViewBoardColoring = CreateCollectionView();
        collectionViewRanked = CreateCollectionView();

        // Parented to this view, not the grid container, so it is placed on its own below the
        // frame.
        this.acceptButton = CreateButton(rectTransform, "AcceptButton");

        this.acceptButton.GetComponent<Image>().sprite = Bundle.SpriteFor(BundleImage.createGameButtonCheckmark);

        this.layoutController = this.gameObject.AddComponent<FullControlLayoutGroup>();
        this.layoutController.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
    }

    public void SetUpWith(CreateCustomGameViewModel viewModel, ScrollRect parentScrollRect)
    {
        this.viewModel = viewModel;

        // Each row's cell index equals the setting's index in the view model list it came from,
        // which is what CreateGameTapped receives.
        var locationScopeImages =
            viewModel.locationScopeSettings.Select(BundleImage.LocationScopeOption).ToList();
        this.collectionViewGameScope.dataSource = new GameSettingCollectionViewDataSourceImages(locationScopeImages);
        this.collectionViewGameScope.ReloadData();
        
        this.collectionViewTimerOptions.dataSource = new GameSettingCollectionViewDataSourceStrings(viewModel.TimerSettingStrings());
        this.collectionViewTimerOptions.ReloadData();
        
        var boardColoringImages = viewModel.boardColoringSettings.Select(BundleImage.BoardColoringOption).ToList();
        this.collectionViewBoardColoring.dataSource = new GameSettingCollectionViewDataSourceImages(boardColoringImages);
        this.collectionViewBoardColoring.ReloadData();

        var rankedImages = viewModel.rankedSettings.Select(BundleImage.RankedOption).ToList();
        this.collectionViewRanked.dataSource = new GameSettingCollectionViewDataSourceImages(rankedImages);
        this.collectionViewRanked.ReloadData();

        this.collectionViewList.ForEach(element => element.SetParentScrollRect(parentScrollRect));

        // Passes the focused indices of scope, timer and board coloring, then the constant 1, then
        // ranked.
        this.acceptButton.OnClickAsObservable().Subscribe(_ => this.viewModel.CreateGameTapped(
                this.collectionViewGameScope.GetIndexOfElementInFocus(),
                this.collectionViewTimerOptions.GetIndexOfElementInFocus(),
                this.collectionViewBoardColoring.GetIndexOfElementInFocus(),
                1,
                this.collectionViewRanked.GetIndexOfElementInFocus())).AddTo(this);

        // Take(2) stops the reset after two passes, so later user scrolling is not overwritten;
        // the board coloring row keeps its starting position.
        this.layoutController.onLayoutDidUpdate.AsObservable().Take(2).Subscribe(_ => //Called at the first two layout updates. 
        {
            collectionViewGameScope.SetFocusToElement(1);
            collectionViewTimerOptions.SetFocusToElement(1);
            collectionViewRanked.SetFocusToElement(1);
        }).AddTo(this);
    }

    private ColourChessCollectionView CreateCollectionView()
    {
        ColourChessCollectionView newCollectionView = UIObject.CreateUIElement<ColourChessCollectionView>();
        newCollectionView.rectTransform.SetParent(collectionViewsContainer.rectTransform);
        newCollectionView.scrollAxis = ScrollAxis.Horizontal;
        newCollectionView.gameObject.AddComponent<CollectionViewSnapper>();
        newCollectionView.backgroundColor = ThemeColor.clear;


        // One fixed row of 130-square cells spaced 9 apart scrolls sideways.
        CollectionViewLayout layout = newCollectionView.layout;

        layout.spacing = new Vector2(9f, 9f);
        layout.cellSize = new Vector2(optionSquareSize, optionSquareSize);
        layout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        layout.constraintCount = 1;

        var layoutController = new FocusedCollectionViewLayoutController();
        // Edge cells use attributes of 0.9 and the focused cell 1; the focal radius is half a
        // cell, 65 for a 130 cell.
        layoutController.cellAttributesOnEdge = new CollectionViewCellLayoutAttributes(0.9f, Vector2.one * 0.9f);
        layoutController.cellAttributesInFocus = new CollectionViewCellLayoutAttributes(1f, Vector2.one);
        layoutController.focalRadius = optionSquareSize / 2;

        newCollectionView.layoutController = layoutController;

        collectionViewList.Add(newCollectionView);


        return newCollectionView;
    }

    private Button CreateButton(RectTransform parent, string name = null)
    {
        View view = UIObject.CreateUIElement<View>(name);
        view.rectTransform.SetParent(parent);

        Button button = view.gameObject.AddComponent<Button>();

        // ColorBlock is a struct, so the copy is edited and assigned back; a disabled button then
        // looks the same as a normal one.
        ColorBlock colors = button.colors;
        colors.disabledColor = colors.normalColor;
        button.colors = colors;


        return button;
    }

    private void UpdateLayout()
    {
        // containers
        selectionFrame.rectTransform.SetDimensionValues(new Vector2(148, 560));
        selectionFrame.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, rectTransform, Vector2.zero);

        float parentWidth = rectTransform.rect.size.x;

        int rowHeight = 181;

        Vector2 cellSize = new Vector2(parentWidth, rowHeight);

        // The cast comes before an integer division. For a width of 640, (640 - 130) / 2 = 255 on
        // each side, so the first and last cells can scroll to the centre.
        int padding = (int)(parentWidth - optionSquareSize) / 2;

        collectionViewList.ForEach(element => element.layout.padding = new RectOffset(padding, padding, 0, 0));

        collectionViewsLayoutGroup.cellSize = cellSize;
        collectionViewsLayoutGroup.childAlignment = TextAnchor.MiddleCenter;

        int wantedSpacing = 9;

        // With rows 181 high, spacing is 9 - 51 = -42, giving a row pitch of 139 and a gap of 9
        // between the 130-high cells.
        int spacing = wantedSpacing - (rowHeight - optionSquareSize);

        collectionViewsLayoutGroup.spacing = new Vector2(0, spacing);

        // Height is 181 times the child count, 724 for four rows; the block is centred on the
        // frame, shifted by (0, -9).
        collectionViewsContainer.rectTransform.SetDimensionValues(new Vector2(parentWidth, rowHeight * collectionViewsContainer.transform.childCount));
        collectionViewsContainer.rectTransform.SetOffset(ReferencePoint.Center, ReferencePoint.Center, selectionFrame.rectTransform, new Vector2(0, -wantedSpacing));

        this.acceptButton.image.rectTransform.SetDimensionValues(new Vector2(171, 170));
        // The 171 by 170 button hangs from the frame's bottom edge.
        acceptButton.image.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Bottom, selectionFrame.rectTransform, Vector2.zero);
    }
}
