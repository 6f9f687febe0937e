/*
 * Checks that Engine.StartGame ends on the Menu state, with a Menu object in the scene and the
 * Preloader object already gone.
 */
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using UnityEngine;
using Xunit;

namespace Telretor.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsOnTheMenuAfterThePreloader()
        {
            Engine.StartGame();

            Assert.Equal(StatesManager.State.Menu, StatesManager.currentState);
            Assert.NotNull(Object.FindObjectOfType<Menu>());
            Assert.Null(Object.FindObjectOfType<Preloader>());
        }
    }
}
