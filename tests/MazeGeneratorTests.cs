using System.Collections.Generic;
using System.Linq;
using Xunit;

// PacmanMapGenerator's mazes: 31 rows x 28 columns (index row*28+col); '|', '_', '-' ground; ' ', '.', 'o' path.
public class MazeGeneratorTests
{
    const int Rows = 31, Cols = 28;

    static readonly List<string> Mazes = Enumerable.Range(0, 5).Select(_ =>
    {
        var g = new PacmanMapGenerator();
        g.GenRandom();
        return g.GetTiles();
    }).ToList();

    static bool Path(string m, int r, int c) => " .o".Contains(m[r * Cols + c]);

    [Fact]
    public void HasTheSizeAndOnlyTheAllowedCharacters()
    {
        Assert.All(Mazes, m =>
        {
            Assert.Equal(Rows * Cols, m.Length);
            Assert.All(m, ch => Assert.Contains(ch, "|_- .o"));
        });
        Assert.True(Mazes.Distinct().Count() > 1, "GenRandom gave the same maze every time");
    }

    [Fact]
    public void IsMirroredLeftRight()
    {
        Assert.All(Mazes, m =>
        {
            for (int r = 0; r < Rows; r++)
                for (int c = 0; c < Cols / 2; c++)
                    Assert.True(Path(m, r, c) == Path(m, r, Cols - 1 - c), $"row {r} col {c}\n{Show(m)}");
        });
    }

    [Fact]
    public void AllPathsAreConnected()
    {
        Assert.All(Mazes, m =>
        {
            var cells = Enumerable.Range(0, m.Length).Where(i => Path(m, i / Cols, i % Cols)).ToList();
            var seen = new HashSet<int> { cells[0] };
            var todo = new Stack<int>(seen);
            while (todo.Count > 0)
            {
                int i = todo.Pop(), r = i / Cols, c = i % Cols;
                foreach (var (nr, nc) in new[] { (r - 1, c), (r + 1, c), (r, c - 1), (r, c + 1) })
                    if (nr >= 0 && nr < Rows && nc >= 0 && nc < Cols && Path(m, nr, nc) && seen.Add(nr * Cols + nc))
                        todo.Push(nr * Cols + nc);
            }
            var cut = cells.Where(i => !seen.Contains(i)).Select(i => $"{i / Cols},{i % Cols}").ToList();
            Assert.True(cut.Count == 0, $"path cells cut off (row,col): {string.Join(" ", cut)}\n{Show(m)}");
        });
    }

    [Fact]
    public void GhostHouseIsWalledAndTheStartCellsArePaths()
    {
        Assert.All(Mazes, m =>
        {
            for (int r = 12; r <= 16; r++)
                for (int c = 10; c <= 17; c++)
                    if (r == 12 || r == 16 || c == 10 || c == 17)
                        Assert.False(Path(m, r, c), $"ghost house cell {r},{c}\n{Show(m)}");
            foreach (int r in new[] { 11, 23 })
                Assert.True(Path(m, r, 13) && Path(m, r, 14), $"row {r}\n{Show(m)}");
        });
    }

    [Fact]
    public void TunnelsReachTheOuterEdgeAndLeadToAPathOnTheOtherSide()
    {
        Assert.All(Mazes, m =>
        {
            var edge = Enumerable.Range(0, m.Length).Select(i => (r: i / Cols, c: i % Cols))
                .Where(p => (p.r == 0 || p.r == Rows - 1 || p.c == 0 || p.c == Cols - 1) && Path(m, p.r, p.c)).ToList();
            Assert.NotEmpty(edge);
            foreach (var (r, c) in edge) // where PacmanMapManager's teleport on that cell sends the player
                Assert.True(Path(m, r == 0 ? Rows - 2 : r == Rows - 1 ? 1 : r, c == 0 ? Cols - 2 : c == Cols - 1 ? 1 : c),
                    $"tunnel {r},{c}\n{Show(m)}");
        });
    }

    [Fact]
    public void HasFourPowerUpsAndDots()
    {
        Assert.All(Mazes, m =>
        {
            Assert.Equal(4, m.Count(ch => ch == 'o'));
            Assert.Contains('.', m);
        });
    }

    static string Show(string m) =>
        string.Join("\n", Enumerable.Range(0, Rows).Select(r => m.Substring(r * Cols, Cols)));
}
