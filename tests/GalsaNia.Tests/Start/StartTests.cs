/*
 * Tests the game's start against the server run by the host. It covers a normal login and
 * initialisation, and a long run without exceptions. It also covers the failures the server can be
 * set to give: a refused version, a refused device, a failing call and no answer at all. Each test
 * changes the server's data or flags after GameRun has started the game, then steps frames. It
 * judges the outcome by bus messages, popups and the commands the server executed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Tests.Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace GalsaNia.Tests.Start
{
    /// <summary>
    /// Runs Bootstrap through the example's host against the server stand-in on a port of its own,
    /// watching the game's message bus.
    /// </summary>
    [Collection("UnityHost")]
    public class StartTests : GameRun
    {
        [Fact]
        public void The_game_logs_in_initialises_and_sends_the_first_park_simulation()
        {
            Assert.True(RunUntil(() => _host.Server.ExecutedCommands.Any(c => (string)c["command_name"] == "updateParkSimulation")));

            // The login message must be published before the initialised one.
            Assert.True(Index<UserLoggedInMessage>() < Index<AllInitializedMessage>());
            Assert.Empty(Of<TerminateGameMessage>());
        }

        /// <summary>3,000 frames of game time on the host's scene log no exception and show no error popup.</summary>
        [Fact]
        public void The_game_runs_3000_frames_on_the_scene_without_an_exception_or_an_error_popup()
        {
            var exceptions = new List<string>();
            // Only logs of type Exception are collected; errors and warnings of other types are
            // ignored.
            Application.logMessageReceived += (log, trace, type) => { if (type == LogType.Exception) exceptions.Add(log); };

            // The loop ends early if the game asks to quit, and the asserts still run.
            for (int frame = 0; frame < 3000 && !UnityHost.QuitRequested; frame++)
            {
                _host.Step();
            }

            // Exactly one AllInitializedMessage is allowed across all 3000 frames.
            Assert.Single(Of<AllInitializedMessage>());
            Assert.Empty(exceptions);
            Assert.DoesNotContain(Of<ShowPopupMessage>(), p => p.PopupType == typeof(ErrorNotification));
            Assert.Empty(Of<TerminateGameMessage>());
        }

        [Fact]
        public void A_refused_version_shows_the_update_popup_whose_button_quits()
        {
            // Lists 0.0.1 as the only version, so the running game's version is refused before
            // login.
            _host.Server.Data["server"]["version"]["versions"] = new JArray("0.0.1");

            Assert.True(RunUntil(() => Popups.Shown != null));
            Assert.IsType<InvalidGameVersionNotification>(Popups.Shown);
            Assert.Empty(Of<UserLoggedInMessage>());

            Popups.Click(0);
            // The popup's first button quits the game.
            Assert.True(UnityHost.QuitRequested);
        }

        [Fact]
        public void A_refused_login_leaves_the_game_waiting_at_the_loading_screen()
        {
            // With new devices refused, the fresh install's login fails.
            _host.Server.Data["users"]["register_new_devices"] = false;
            int? answer = null;
            // The handler is hooked before any frame runs, so the login result cannot be missed.
            ServiceLocator.Instance.GetService<UserService>().loginAction.OnComplete += result => answer = result;

            Assert.True(RunUntil(() => answer != null));
            // Thirty more frames show the game does not move on after the refusal.
            RunUntil(() => false, 30);

            Assert.Equal(-1, answer);
            Assert.Empty(Of<UserLoggedInMessage>());
            Assert.Empty(Of<AllInitializedMessage>());
        }

        [Fact]
        public void A_server_error_terminates_the_game_and_its_restart_button_logs_in_again()
        {
            // Every call to user/getUser fails while it is listed.
            _host.Server.Failing.Add("user/getUser");

            Assert.True(RunUntil(() => Of<DeInitializeApplicationMessage>().Any()));
            Assert.Equal(TerminateError.CriticalCommunicationFault, Of<TerminateGameMessage>().Single().ErrorType);
            Assert.Empty(Of<AllInitializedMessage>());

            // Clears the failures before the restart button, so the second start can succeed.
            _host.Server.Failing.Clear();
            Assert.IsType<ErrorNotification>(Popups.Shown);
            Popups.Click(0);
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
            // Two logins: one before the failure and one after the restart.
            Assert.Equal(2, Of<UserLoggedInMessage>().Count());
        }

        [Fact]
        public void A_server_that_does_not_answer_times_out_and_try_again_sends_the_calls_anew()
        {
            _host.Server.Answering = false;

            // Steps of one game second each, up to 100, let the unanswered requests time out.
            Assert.True(RunUntil(() => Popups.Shown != null, 100, 1f));
            Assert.Equal(TerminateError.CriticalCommunicationTimeout, Of<TerminateGameMessage>().First().ErrorType);

            // Answering resumes before Try again, so the calls sent anew get replies.
            _host.Server.Answering = true;
            Popups.Click(0);
            Assert.True(RunUntil(() => Of<AllInitializedMessage>().Any()));
        }
    }
}
