/*
 * Checks that with no board plugged in, the form lists nothing, shows N/A and keeps automatic
 * reading switched off.
 */
using Xunit;

namespace DC2100A.Tests;

public class StartTests
{
    [Fact]
    public void Starts_without_a_board() => Rig.Run(rig =>
    {
        Assert.Empty(rig.Form.ComboBox1.Items);
        Assert.Equal("N/A", rig.Form.Board_Selected_Number_Label.Text);
        Assert.False(rig.Form.autoReadBox.Enabled);
        Assert.False(rig.Form.AutoReadDataTimer.Enabled);
    }, boards: 0);
}
