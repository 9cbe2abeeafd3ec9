/*
 * Pops up short random quips on a UI label, drawing from one of four phrase pools chosen by game
 * event and putting a random name in place of any placeholder token. The ShowHints flag gates
 * everything. Switching it on schedules a general quip after a random delay of 1 to 7 seconds, and
 * switching it off cancels that pending delay. Each display cancels any pending delay and runs a
 * coroutine that sets the text and fades the panel in and out. It also hands
 * ShowHintGeneralAfterTime to BCManager as a callback so that further general quips get scheduled.
 * A request that arrives while a quip is still up is dropped, not queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PHints : GuiALRORIO<PHints>
{
    private const string NAME_STRING = "#N#";

    /// <summary>
    /// Handle for the pending delayed general hint; it is stopped when hints are switched off or
    /// when another hint starts showing.
    /// </summary>
    private BC _bcShowAllHintAfterTime;
    /// <summary>
    /// Handle for the hint currently on screen; while it is running, ShowHint ignores new requests.
    /// </summary>
    private BCAdvanced _bcShowHint;

    /// <summary>
    /// Concatenated into several pool entries when the arrays are built; unlike NAME_STRING it is
    /// not substituted at display time.
    /// </summary>
    private const string PROMOTION = "Bratalin.com";

    /// <summary>
    /// Each pool is used by exactly one public ShowHint method, and GetHint picks one entry from it
    /// per display.
    /// </summary>
    private readonly string[] _hintsCollision = new[]
    {
        "Whoops.",
        "I shouldn’t have hit that.",
        "Tis but a scratch!",
        "I don’t like " + NAME_STRING + " anyway.",
        NAME_STRING + " totally deserved it.",
        "They drove into me!",
        "Who drives those anyway!?",
        "That’s gunna cost me.",
        "Oh thank god, it's only " + NAME_STRING + "'s car!",
        "I refuse to pay for what just happened.",
        "It's not even noticable.",
        "I very much need sleep.",
        "I think I might puke.",
        "Boop.",
        "I think I just ran over a deer. I'm calling it " + NAME_STRING + ".",
        "I think I just ran over a squirrel. RIP little dude.",
        "BADGER NOOOOO!",
        "Thanks Obama!",
        "I didn't even want to come!",
        "Blame " + PROMOTION + "",
        "That's going to leave a dent!",
        "Dented!",
        "Ahh, shucks!",
        "Did anybody see that?",
        "Umm.",
        "NOPE.",
        "Shhh!",
        "La la la OH!",
        "Never happened.",
        "DENIED!",
        "I'll blame my sister.",
        "Not mine!",
        "I'll blame " + NAME_STRING + "!",
        "There goes my savings!",
        "OH there's going to be consequences.",
        "SUCK A DUCK!",
        "EAT A DUCK!",
        "SUCK A BALLOON!",
        "SON OF A... female dog.",
        "SO MANY DENTS!",
        "YOU'RE SUCH A... dentist.",
        "It only hurts in like... five places.",
        "PAIN IN THE MEMBRANE!",
        "OWWIES.",
        "I might need to call an ambulance.",
    };

    private readonly string[] _hintsGeneral = new[]
    {
        PROMOTION,
        PROMOTION + " is awesome!",
        PROMOTION + " is epic!",
        "Fun fun fun!",
        "I hate camping!",
        "I love camping!",
        "I don't mind camping!",
        "Bleh, camping!",
        "Oh look a tree!",
        "TREEEEEES!",
        "SO MANY TREES!",
        "GREEEEEENN!",
        "Leaf... leaf... leaf... BRANCH!",
        "Is that a deer?! Oh wait, no, it's a van.",
        "Is that a squirrel?!",
        "Is that a rabbit?!",
        "Is that a zombie?!",
        "Thanks for playing!",
        "Don't forget to rate the game!",
        "I probably shouldn’t hit things.",
        "I should avoid stuff.",
        "Don’t hit that! Please don’t hit that.",
        "I'm almost sober...",
        NAME_STRING + " thinks I'm drunk. Pffft.",
        "Am I almost sober?",
        "I think I'm almost sober...",
        "Is that a tree or a person?",
        "There is a bush over there...",
        "This reminds me of that game on " + PROMOTION + "!",
        "I wonder if " + NAME_STRING + " would mind if I hit into their car.",
        "If there has ever been a time to not drink, it's now.",
        "Burping is funny.",
        "Don't drink and drive!",
        "This is totally illegal!",
        "I should NOT be doing this!",
        "I'm SUCH an idiot!",
        "There is a chance I could get a DUI for this!",
        NAME_STRING + " was right, I shouldn't be driving.",
        "Why did everyone buy the exact same truck?",
        "My steering wheel is very low poly.",
        "Best not go on the main road.",
        "WHERE ARE MY HANDS!?",
        "Why can I see my own wheels!?",
        "I'm INVISIBLE!",
        "GUIDE ME, FLOATING ARROW!",
        "The parking space is glowing green!",
        "Show me the way, green box!",
        "Zzzzzz",
        "I need nachos!",
    };

    private readonly string[] _hintsParked = new[]
    {
        "Aww yeah!",
        "Boom!",
        "I… can’t believe I actually did that!",
        "Go me!",
        "Yay!",
        NAME_STRING + " was wrong, I can drive!",
        NAME_STRING + ", I told you I could!",
        "Suck on that, parking space!",
        "Woop!",
        "Like a glove!",
        "Somebody stop me!",
        "I should call " + NAME_STRING + " and tell them I made it.",
        "Right in the shiny green box!",
        "Grab a napkin, you've just been served!",
        "Somebody call MENSA, because that was genius!",
        "Cool... whip.",
    };

    private readonly string[] _hintsPowerup = new[]
    {
        "Where did that sound come from?",
        "Ooohh!",
        "Ahhh!",
        "I think that did something!",
        "FLOATING CUUUUBBBEE!",
        "I hit a cube ghost!",
        "POWER!",
        "I HAVE THE POWER!",
        "Bu-da-duh-da-duuuhhh",
        "Cool cool cool.",
    };

    /// <summary>
    /// Candidates that replace NAME_STRING; any index from 0 to Length-1 can be drawn, so names can
    /// be added or removed with no other change.
    /// </summary>
    private readonly string[] _names = new[]
    {
        "Nick",
        "John",
        "Domm",
        "Harry",
        "Jerry",
        "Carol",
        "Dave",
        "Bob",
        "Eric",
        "Gabby",
        "Hannah",
        "David",
        "Simon",
        "Andy",
    };

    [SerializeField]
    private UILabel _hintLabel;
    private bool _showHints;

    /// <summary>
    /// Setting true schedules the delayed general hint; setting false only stops that delay, so a
    /// hint already on screen still runs its fade out.
    /// </summary>
    public bool ShowHints
    {
        get { return _showHints; }
        set
        {
            _showHints = value;
            if (_showHints)
            {
                ShowHintGeneralAfterTime();
            }
            else if (BCManager.BcIsRunning(_bcShowAllHintAfterTime))
            {
                _bcShowAllHintAfterTime.Stop(false);
            }
        }
    }

    private void ShowHintGeneralAfterTime()
    {
        // Random.Range with int arguments excludes the upper bound, so the delay is a whole number
        // of seconds from 1 to 7.
        BCManager.Begin(ref _bcShowAllHintAfterTime, CR_ShowGeneralHintAfterWhile(UnityEngine.Random.Range(1, 8)), this, "Show Hint");
    }

    public void ShowHintGeneral()
    {
        ShowHint(_hintsGeneral);
    }

    public void ShowHintCollision()
    {
        ShowHint(_hintsCollision);
    }

    public void ShowHintParked()
    {
        ShowHint(_hintsParked);
    }

    public void ShowHintPowerup()
    {
        ShowHint(_hintsPowerup);
    }

    private void ShowHint(IEnumerable<string> hintList)
    {
        // A collision or park that happens during a visible hint is dropped rather than queued,
        // and nothing shows while ShowHints is false.
        if (!ShowHints || BCManager.BcIsRunning(_bcShowHint)) return;

        // The pending general hint is cancelled so it cannot fire right on top of this one;
        // ShowHintGeneralAfterTime is passed to BCManager.Begin as the callback that schedules the
        // next one.
        if (BCManager.BcIsRunning(_bcShowAllHintAfterTime)) _bcShowAllHintAfterTime.Stop(false);
        BCManager.Begin(ref _bcShowHint, CR_ShowHint(GetHint(hintList)), this, ShowHintGeneralAfterTime, null, "Show Hint");
    }

    private IEnumerator CR_ShowGeneralHintAfterWhile(int range)
    {
        yield return new WaitForSeconds(range);
        ShowHintGeneral();
    }

    private IEnumerator CR_ShowHint(string hintText)
    {
        _hintLabel.text = hintText;
        PT.FadePanelIn(0.2f);
        // The text stays up for the 3 s wait. The fade out then overlaps the final 0.5 s wait, so
        // the coroutine lasts about 3.5 s, and no new hint can start until then.
        yield return new WaitForSeconds(3);
        PT.FadePanelOut(0.2f);
        yield return new WaitForSeconds(0.5f);
    }

    private string GetHint(IEnumerable<string> hints)
    {
        // Replace swaps every token in the entry for the same single name; entries without the
        // token come back unchanged.
        return hints.Rand().Replace(NAME_STRING, _names[UnityEngine.Random.Range(0, _names.Length)]);
    }
}
