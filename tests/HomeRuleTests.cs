/*
 * Two in-process tests. The first checks that MessageManager sends each published event only to
 * the listeners of that event kind, passes the GameMode argument, and lets a listener remove
 * itself while it is being called. The second boots the game, loads Home, and drives the
 * DialogController singleton through its show modes, the Escape key, a close and a scene load. A
 * dialog counts as closed once its reference compares equal to null after frames have run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>In-process rules under jobs 4, 5, 15 and 18: the game's event dispatch and the dialog stack.</summary>
public class HomeRuleTests
{
    [Fact]
    public void MessageManagerCallsTheListenersOfTheEventsKindAndToleratesUnsubscribingWhileCalled()
    {
        MessageManager messages = new MessageManager();
        List<string> calls = new List<string>();
        Action home = () => calls.Add("home");
        // once starts as null so the lambda below can refer to itself when it unsubscribes.
        Action<GameMode> once = null;
        once = mode =>
        {
            calls.Add("once " + mode);
            // This unsubscribe happens during the first MODE_UNLOCKED publish, yet "kept MIRROR"
            // in the expected list shows that the second listener still runs in that same publish.
            messages.Unsubscribe(MessageManager.Event.MODE_UNLOCKED, once);
        };
        messages.Subscribe(MessageManager.Event.PAUSE_HOME, home);
        messages.Subscribe(MessageManager.Event.MODE_UNLOCKED, once);
        messages.Subscribe(MessageManager.Event.MODE_UNLOCKED, mode => calls.Add("kept " + mode));

        messages.Publish(MessageManager.Event.PAUSE_HOME);
        // This publish carries no GameMode, and the expected calls show that it reaches neither
        // GameMode listener; PAUSE_LEVEL on the next line has no listener at all.
        messages.Publish(MessageManager.Event.MODE_UNLOCKED);
        messages.Publish(MessageManager.Event.PAUSE_LEVEL);
        messages.Publish(MessageManager.Event.MODE_UNLOCKED, GameMode.MIRROR);
        // once has removed itself by now, so only "kept GALAXY" is added.
        messages.Publish(MessageManager.Event.MODE_UNLOCKED, GameMode.GALAXY);
        messages.Unsubscribe(MessageManager.Event.PAUSE_HOME, home);
        messages.Publish(MessageManager.Event.PAUSE_HOME);

        Assert.Equal(new[] { "home", "once MIRROR", "kept MIRROR", "kept GALAXY" }, calls);
    }

    /// <summary>
    /// Presses Escape and runs half a second of engine time so the key is handled before the next
    /// assert.
    /// </summary>
    static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Engine.Run(0.5f);
    }

    [Fact]
    public void DialogControllerReplacesOrStacksAndTheBackKeyAndSceneLoadsReachTheRightDialogs()
    {
        TestSetup.BootOnce();
        Host.Program.Do("scene Home");
        DialogController dialogs = DialogController.instance;
        Dialog mission = dialogs.GetDialog(DialogType.Mission);
        dialogs.ShowDialog(mission, DialogShow.REPLACE_CURRENT);
        Dialog setup = dialogs.GetDialog(DialogType.Setup);
        dialogs.ShowDialog(setup, DialogShow.OVER_CURRENT);
        // With setup over mission, Escape closes nothing.
        Back();
        Assert.True(mission != null && setup != null, "the setup dialog on top ignores the back key");

        Dialog pause = dialogs.GetDialog(DialogType.Pause);
        // Replacing while setup is on top closes setup but leaves mission below it.
        dialogs.ShowDialog(pause, DialogShow.REPLACE_CURRENT);
        Engine.Run(0.5f);
        Assert.True(setup == null && mission != null, "REPLACE_CURRENT closes only the dialog on top");

        pause.Close();
        Back();
        Assert.True(mission == null, "the back key reaches the mission dialog once it is on top again");

        Dialog shop = dialogs.GetDialog(DialogType.shop);
        dialogs.ShowDialog(shop, DialogShow.OVER_CURRENT);
        // One engine step after the scene command is enough for the open shop dialog to be gone.
        Host.Program.Do("scene Level");
        Engine.Step();
        Assert.True(shop == null, "a scene load removes the open dialogs");
    }
}
