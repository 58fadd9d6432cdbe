using Business.BusinessModel;
using Business.BusinessModel.Repository;
using DAL;
using Xunit;

namespace Tests
{
    public class SmokeTest
    {
        [Fact]
        public void WorkspaceIsCreated()
        {
            WorkSpaceModel space = new WorkSpaceRepository(DatabaseType.Normal).CreateWorkSpaceModel(0, Business.Enum.PageLayoutType.VertiLayout, Business.Enum.MMLineType.Curve);
            Assert.NotNull(space.rootFileModel);
        }
    }
}
