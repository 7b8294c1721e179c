using BravaNex.UIKit;
using UniRx;
using UnityEngine;

public class ProfileTab : MainMenuTab
{
	// Views.
	private ProfileView profileView;

	// LIFECYCLE
	//

	public ProfileTab()
	{
	}

	public override void Initialize()
	{
		// This view's setup.
		base.Initialize();

		header.SetupWith(BundleImage.tabButtonProfile);
		header.SetText("Profile");
		openContentHeight = 525;

		// Create all UI objects and store references.
		{
			profileView = UIObject.CreateUIElement<ProfileView>("ProfileView");
			profileView.rectTransform.SetParent(content.rectTransform);
		}

		// This component has a pseudo LayoutGroup implementation that will constantly update the layout based on the RectTransform size change.
		FullControlLayoutGroup layoutGroup = gameObject.AddComponent<FullControlLayoutGroup>();
		layoutGroup.onLayoutUpdate.AsObservable().Subscribe(_ => UpdateLayout()).AddTo(this);
	}

	// UPDATE VIEW
	//

	public void SetUpWith(ProfileViewModel profileViewModel)
	{
		// Setup profile view with profile view model
		profileView.SetUpWith(profileViewModel);
	}

	// LAYOUT
	//

	private void UpdateLayout()
	{
		// Check the layout catalog image for references!
		base.UpdateLayout();
		profileView.rectTransform.SetDimensionValues(new Vector2(rectTransform.rect.width, openContentHeight));
		profileView.rectTransform.SetOffset(ReferencePoint.Top, ReferencePoint.Top, content.rectTransform, Vector2.zero);
	}
}
