using UnityEngine;

/// <summary>
/// The images of one upgrade page: a fixed image on panel and/or a slideshow that swaps between
/// firstPanel and secondaryPanel on a timer (the hidden one holds the next slide). Only the page
/// whose product is shown loads its images; the others are blanked.
/// </summary>
public class PanelSwapper
{
    private const float SLIDE_TIME = 3f;

    public int panelSwapperId;
    public string blankResourceLocation;
    public GUIEd_Object panel;
    public string resourceLocation;
    public GUIEd_Object firstPanel;
    public GUIEd_Object secondaryPanel;
    public string[] slideshowResourceLocations;

    private bool isShowing;
    private float slideTimer;
    private int slideIndex;
    private bool isFirstPanelInFront = true;

    private bool hasSlideshow
    {
        get
        {
            return slideshowResourceLocations != null && slideshowResourceLocations.Length > 0
                && firstPanel != null && secondaryPanel != null;
        }
    }

    /// <summary>
    /// Moves the slideshow on when its time is up.
    /// </summary>
    public void update()
    {
        if (!isShowing || !hasSlideshow)
            return;

        slideTimer += Time.deltaTime;
        if (slideTimer < SLIDE_TIME)
            return;

        slideTimer = 0f;
        slideIndex = (slideIndex + 1) % slideshowResourceLocations.Length;
        isFirstPanelInFront = !isFirstPanelInFront;
        showSlide();
    }

    /// <summary>
    /// The page of productNumber is now the one shown: load this page's images if it is that page,
    /// blank them if not.
    /// </summary>
    public void refresh(int productNumber)
    {
        isShowing = productNumber == panelSwapperId;
        if (!isShowing)
        {
            blank(panel);
            blank(firstPanel);
            blank(secondaryPanel);
            return;
        }

        if (panel != null && !string.IsNullOrEmpty(resourceLocation))
            ScreenManagerBase.changeGUIObjectTexture(panel, resourceLocation);

        if (hasSlideshow)
        {
            slideTimer = 0f;
            slideIndex = 0;
            isFirstPanelInFront = true;
            showSlide();
        }
    }

    private void showSlide()
    {
        GUIEd_Object front = isFirstPanelInFront ? firstPanel : secondaryPanel;
        GUIEd_Object back = isFirstPanelInFront ? secondaryPanel : firstPanel;

        ScreenManagerBase.changeGUIObjectTexture(front, slideshowResourceLocations[slideIndex]);
        front.isVisible = true;
        back.isVisible = false;
        ScreenManagerBase.changeGUIObjectTexture(back, slideshowResourceLocations[(slideIndex + 1) % slideshowResourceLocations.Length]);
    }

    private void blank(GUIEd_Object guiObject)
    {
        if (guiObject != null)
            ScreenManagerBase.changeGUIObjectTexture(guiObject, blankResourceLocation);
    }
}
