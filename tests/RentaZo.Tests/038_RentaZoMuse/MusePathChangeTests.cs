using System;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Controls.ResFx;
using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;
using Xunit;

namespace RentaZo.Tests
{
    public class MusePathChangeTests
    {
        // The Muse folder changed in the options, as the program's start carries it out (MusePathChanger): the folder with its
        // Muse is moved to the new path, then the Muse manager is pointed at it; the Muse is listed there, at its new place.
        [Fact]
        public void MovedMuseFolder_IsListedAtItsNewPlace() => ProgramStart.InNewProgram(() =>
        {
            ProgramStart.Resources();
            string dir = Path.Combine(Path.GetTempPath(), "muse" + Guid.NewGuid().ToString("N"));
            string oldPath = Path.Combine(dir, "Muses"), newPath = Path.Combine(dir, "Moved");
            Directory.CreateDirectory(newPath);
            MuseManager.InitInstance(oldPath);
            MuseManager.Instance.Create(new MuseCreateInfo("Legal", "", "", "", "", "", "", new LangCodePair("eng", "ger")));
            ResourcePathChanger.CheckIfPathChangeIsPendingAndExecute(newPath, oldPath, () => { });
            MuseManager.Instance.ChangeDirectory(newPath);
            Assert.Equal(Path.Combine(newPath, "Legal"), MuseManager.Instance.GetInfoList().Single().Directory);
            Directory.Delete(dir, true);
        });
    }
}
