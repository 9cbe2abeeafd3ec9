/*
 * Fills the tutorial label with instructions for the current game mode, then moves on to the car
 * customisation screen when the player confirms. Key words are highlighted by inserting a green
 * colour code before each and the label's own current colour after it, so the text between
 * highlights keeps the base colour. Time Trial text explains parking, shuffling, point loss and
 * power-ups, while Free Roam text explains exploring without time limits.
 */
using System;
using UnityEngine;

public class PTutorial : GuiALRORIO<PTutorial>
{
    [SerializeField]
    private UILabel _tutorial;

    public void UpdateTutorialText()
    {
        // lightGrey is whatever colour the label currently has, not a fixed grey; it restores the
        // base colour after each highlight.
        var lightGrey = _tutorial.color.Hex();
        var highlightColor = Color.green.Hex();

        // A mode without a case throws, so a new mode needs its own text here.
        switch (AlrorioSingleton<GameManager>.I.GameMode)
        {
            case GameModes.TimeTrial:
                _tutorial.text = 
                    "Park in the " + highlightColor + "GREEN RECTANGLE" + lightGrey + " as many times as you can before the timer reaches " + highlightColor + "ZERO" + lightGrey
                    + "!\n\n" + "Every time you park, the " + highlightColor + "TARGET LOCATION" + lightGrey + " will " + highlightColor + "MOVE" + lightGrey + " and all the cars will be " + highlightColor + "SHUFFLED" + lightGrey 
                    + "!\n\n" + "If you " + highlightColor + "HIT" + lightGrey + " anything, you will drain " + highlightColor + "POINTS" + lightGrey
                    + "!\n\n" + "Drive into the " + highlightColor + "FLOATING POWERUPS" 
                    + lightGrey + " to get temporary " + highlightColor + "BONUSES" + lightGrey
                    + "!\n\n" + "The " + highlightColor + "MOUSE" + lightGrey + " controls " + highlightColor + "STEERING" + lightGrey
                    + "!\n\n" + "The " + highlightColor + "W" + lightGrey + " and " + highlightColor + "S" + lightGrey + " keys controls " + highlightColor + "ACCELERATION" + lightGrey + " and " + highlightColor + "BRAKING" + lightGrey
                    + "!\n\n" + "Holding the " + highlightColor + "LEFT MOUSE" + lightGrey + " button while moving your " + highlightColor + "MOUSE" + lightGrey
                    + " will allow you to " + highlightColor + "LOOK AROUND" + lightGrey
                    + "!\n\n" + "Press " + highlightColor + "LEFT SHIFT" + lightGrey + " to enter a " + highlightColor + "TOP-DOWN" + lightGrey
                    + " camera view! This should help you to " + highlightColor + "PARK" + lightGrey + "!\n\n"
                    ;
                break;

            case GameModes.FreeRoam:
                // The control and top-down camera paragraphs are written out again here, word for
                // word as in Time Trial, so a change to controls must be made in both cases.
                _tutorial.text = 
                    highlightColor + "DRIVE AROUND" + lightGrey + " to your hearts content!\n\n" 
                    + highlightColor + "EXPLORE" + lightGrey + " the entire " + highlightColor + "MAP" + lightGrey + ", " + highlightColor + "FREE" + lightGrey + " from all time constraints!!\n\n"
                    + "The " + highlightColor + "MOUSE" + lightGrey + " controls " + highlightColor + "STEERING" + lightGrey
                    + "!\n\n" + "The " + highlightColor + "W" + lightGrey + " and " + highlightColor + "S" + lightGrey + " keys controls " + highlightColor + "ACCELERATION" + lightGrey + " and " + highlightColor + "BRAKING" + lightGrey
                    + "!\n\n" + "Holding the " + highlightColor + "LEFT MOUSE" + lightGrey + " button while moving your " + highlightColor + "MOUSE" + lightGrey
                    + " will allow you to " + highlightColor + "LOOK AROUND" + lightGrey
                    + "!\n\n" + "Press " + highlightColor + "LEFT SHIFT" + lightGrey + " to enter a " + highlightColor + "TOP-DOWN" + lightGrey 
                    + " camera view! This should help you to " + highlightColor + "PARK" + lightGrey + "!\n\n"
                    ;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void GotIt()
    {
        AlrorioSingleton<GameManager>.I.ShowCarCustomizationScreen();
    }
	
}
