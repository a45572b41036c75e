using Xunit;

public class StartTests
{
	[Fact]
	public void PlayerStartsRunsFramesShowsAndQuits()
	{
		var r = PlayerRun.Run("frames 30\n# a comment\n\nshow\nquit\n");
		Assert.True(r.ExitCode == 0, r.Output + r.Errors);
		Assert.Contains("> frames 30", r.Output);
		Assert.DoesNotContain("> # a comment", r.Output);
		Assert.Contains("> show\n== screen\n", r.Output);
		Assert.EndsWith("> quit\n", r.Output);
	}
}
