/*
 * Tests how CSceneTemplateModel saves a scene, deletes layers and reorders them; the first two are
 * checked through the registry scene-template class. NewScene builds an unsaved model whose photo
 * layers differ only in name. SaveSceneTemplateInfo writes it, and StoredLayerNames reads the
 * stored child keys back as display names, in numeric index order. The reorder test touches only
 * the in-memory list and writes nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MODEL;
using RECentral.REGISTRY;
using Xunit;

namespace RECentral.Tests
{
    /// <summary>
    /// A scene's layers as CSceneTemplate stores them through its model and the registry class.
    /// Scene index 90 keeps clear of the stored scenes; each test deletes what it wrote.
    /// </summary>
    public class SceneTemplateTests
    {
        private const int ST_INDEX = 90;
        private readonly CRegistrySceneTempate m_Reg = CRegistryManager.Signton.RegSceneTemplate;

        private CSceneTemplateModel NewScene(params string[] _layers)
        {
            CSceneTemplateModel scene = new CSceneTemplateModel() { STIndex = ST_INDEX, STName = "Test Scene", STActiveChild = 1 };
            foreach (string strName in _layers)
            {
                // Every layer gets the same position, size ratio, flags and opacity of 80, so
                // layers can only be told apart by name.
                scene.AddSceneTemplateChild(PIP_TYPE.MEDIA_PHOTO, strName, new Point(40, 22.5), new Point(0.34, 0.25), false, true, 80);
            }
            return scene;
        }

        private List<string> StoredLayerNames()
        {
            // Child keys are named by index. Parsing them before sorting keeps "10" after "9",
            // which a plain string sort would not.
            return m_Reg.GetSceneTemplateChildList(ST_INDEX.ToString()).OrderBy(s => int.Parse(s))
                        .Select(s => m_Reg.GetSceneTemplateChildInfo(ST_INDEX.ToString(), s).DisplayName).ToList();
        }

        [Fact]
        public void SceneIsStoredWithItsLayers()
        {
            try
            {
                // Indices follow insertion order, so b.png, added second, is stored as child "1".
                NewScene("a.png", "b.png").SaveSceneTemplateInfo();

                CRegSceneTemplateInfo info = m_Reg.GetSceneTemplateInfo(ST_INDEX);
                Assert.Equal("Test Scene", info.STName);
                Assert.Equal(1, info.STActiveChild);
                CRegSceneTemplateChildInfo child = m_Reg.GetSceneTemplateChildInfo(ST_INDEX.ToString(), "1");
                Assert.Equal("b.png", child.DisplayName);
                Assert.Equal(PIP_TYPE.MEDIA_PHOTO, child.PIPType);
                Assert.Equal(40, child.Left);
                Assert.Equal(0.25, child.RatioHeight);
                Assert.True(child.KeepRatio);
                Assert.Equal(80, child.Opacity);
            }
            finally
            {
                m_Reg.DeleteSceneTemplateInfo(ST_INDEX);
            }
        }

        [Fact]
        public void DeletedLayerLeavesNoStaleKeyAndLaterLayersMoveUp()
        {
            try
            {
                CSceneTemplateModel scene = NewScene("a.png", "b.png", "c.png");
                scene.SaveSceneTemplateInfo();

                Assert.True(scene.DeleteSceneTemplateChild(0));
                // After the first delete only two layers remain, so index 2 is out of range and
                // the call returns false.
                Assert.False(scene.DeleteSceneTemplateChild(2));

                // The stored keys are renumbered: b.png and c.png now sit at 0 and 1, and no key
                // is left at the old third index.
                Assert.Equal(new[] { "b.png", "c.png" }, StoredLayerNames());
            }
            finally
            {
                m_Reg.DeleteSceneTemplateInfo(ST_INDEX);
            }
        }

        [Fact]
        public void LayerOrderSwapsWithItsNeighbourOnlyWhereThereIsOne()
        {
            CSceneTemplateModel scene = NewScene("a.png", "b.png");

            // true at index 0 and false at the last index have no neighbour on that side, so
            // neither call changes the order.
            scene.SceneTemplateChildOrder(true, 0);
            scene.SceneTemplateChildOrder(false, 1);
            Assert.Equal(new[] { "a.png", "b.png" }, scene.listSTContainer.Select(c => c.DisplayName));

            scene.SceneTemplateChildOrder(false, 0);
            Assert.Equal(new[] { "b.png", "a.png" }, scene.listSTContainer.Select(c => c.DisplayName));
            // After the swap, ChildIndex is renumbered to match each layer's new position in the
            // list.
            Assert.Equal(new[] { 0, 1 }, scene.listSTContainer.Select(c => c.ChildIndex));
        }
    }
}
