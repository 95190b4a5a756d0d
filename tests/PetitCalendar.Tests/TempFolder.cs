/*
 * Gives each test instance a newly created temp directory, deleted with all its contents on
 * dispose; tests in this assembly run one at a time.
 */
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PetitCalendar.Tests;

/// <summary>テストごとの一時フォルダ（サービスのファイルの置き場）</summary>
public abstract class TempFolder : IDisposable
{
    protected readonly string Dir = Directory.CreateTempSubdirectory("petit-").FullName;

    protected string PathOf(string name) => Path.Combine(Dir, name);

    public void Dispose() => Directory.Delete(Dir, true);
}
