using System.IO;
using TellaLix.DemoBoards.DC2100A;
using Xunit;

namespace DC2100A.Tests;

public class StartTests
{
    [Fact]
    public void Starts_with_a_board_and_polls_its_status() => Rig.Run(rig =>
    {
        Assert.True(rig.WaitFor(() => rig.Sent().Contains("s")));
        Assert.Equal("A device has arrived.", rig.Form.NoteLabel.Text);
        Assert.True(rig.Form.autoReadBox.Enabled);
    });

    [Fact]
    public void Starts_without_a_board() => Rig.Run(rig =>
    {
        Assert.Empty(rig.Form.ComboBox1.Items);
        Assert.Equal("N/A", rig.Form.Board_Selected_Number_Label.Text);
        Assert.False(rig.Form.autoReadBox.Enabled);
    }, board: false);
}
