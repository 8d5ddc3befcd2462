using Xunit;

public class TutorialTests
{
    [Fact]
    public void NewGameStartsTheTutorialMap()
    {
        using (HostProcess host = new HostProcess())
        {
            Assert.Contains("[TutorialView]", host.Screen);
            Assert.Contains("point 1_0 BATTLE", host.Screen);
        }
    }
}
