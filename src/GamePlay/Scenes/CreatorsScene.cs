/*
 * Builds a static credits screen from a full-size background, a localized title, a back button and
 * plain text labels, all bound to the root panel. It keeps no state of its own beyond those bound
 * elements.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.Platform;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.UI;

namespace InfinityWarclicker.GamePlay.Scenes
{
    public class CreatorsScene : AbstractUI, IScene
    {
        public CreatorsScene(SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem, SceneNavigator sceneNavigator, Localizer localizer, CommonContentManager commonContent)
            : base(spriteBatch, screenHelper, eventSystem, sceneNavigator, localizer, commonContent)
        {
        }

        public override void CreateContent(ContentManager content)
        {
            BindElement(RootPanel, new UIImage(CommonContent.UIBackground, new Point(0, 0), Alignment.Fill, Alignment.Fill));
            BindElement(RootPanel, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionCreators"), Color.White, TitlePosition, Alignment.Fill, Alignment.Start));

            // The button asks the navigator to go back instead of naming a target scene, so this
            // screen does not hard-code which scene opened it.
            var backButton = BindActiveElement(RootPanel, new UIButton(() => 
            {
                CurrentSceneNavigator.NavigateBack();
            }, CommonContent.LongButtonSheet, BackButtonPosition, new Point(256, 64), Alignment.Fill, Alignment.End));

            // The caption is bound as a child of the button with a zero offset and fill alignment
            // on both axes, so it is placed relative to the button rather than the panel.
            BindElement(backButton, new UILabel(CommonContent.LargeBoldFont, CurrentLocalizer.GetString("CaptionBack"), Color.White, new Point(0, 0), Alignment.Fill, Alignment.Fill));

            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, "Jordan Miller", Color.White, new Point(0, 200), Alignment.Fill, Alignment.Start));
            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, "Casey Brooks", Color.White, new Point(0, 250), Alignment.Fill, Alignment.Start));
            // The last two labels use End alignment on both axes, so their offsets are measured
            // from that side of the panel.
            var contactsLabel = BindElement(RootPanel, new UILabel(CommonContent.MediumFont, "Contacts: contact@studio.example", Color.White, new Point(80, 210), Alignment.End, Alignment.End));
            BindElement(RootPanel, new UILabel(CommonContent.MediumFont, "Copyright © 2017 Example Studio", Color.White, new Point(80, 170), Alignment.End, Alignment.End));

            // The contacts label is still created and laid out, but it is hidden right after
            // binding, so it is not shown when the scene opens.
            contactsLabel.Hide();
        }
    }
}
