/*
 * Sets Loading's private _time to one second, then checks the scene is untouched at 0.9 s and is
 * Menu, with Loading destroyed, after 1.1 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : SceneTest
{
    [Fact]
    public void Loading_waits_its_time_then_opens_the_menu()
    {
        var loading = Make<Loading>("Loading");
        Host.Set(loading, "_time", 1f);
        Host.Run(0.9f);
        Assert.Equal(-1, SceneManager.GetActiveScene().buildIndex);
        Host.Run(0.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Null(Object.FindObjectOfType<Loading>());
    }
}
