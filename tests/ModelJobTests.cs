using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// Models and brands: the model library from the menu, a model uploaded through the file dialog, renamed in the model
    /// editor and found in the user's goods (not under a tag that it lacks), a brand created with its logo and under review,
    /// and the good placed in a plan; through the Player's typed commands.
    /// </summary>
    [Collection(PlanServerCollection.Name)]
    public class ModelJobTests : IDisposable
    {
        private const string Menu = "UIRoot/UITop/NewPurePersonalView(Clone)/TitleToggleGroup/MenuView/";
        private const string Goods = "UIRoot/UIMiddle/MyGoodView(Clone)/";
        private const string Upload = "UIRoot/UIMiddle/UploadModelView(Clone)/";
        private const string Editor = "UIRoot/UIMiddle/EditModelView(Clone)/";
        private const string Good = Goods + "SupScrollView/Viewport/Content/MyGood(Clone)/";
        private const string Sort = "UIRoot/UIBack/NewDecorateSortView(Clone)/";
        // A 2x2 PNG: the model's colour map, its style picture and the brand's logo.
        private const string Picture = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGM4YWQERAwQCgAjNgSxRnwWMwAAAABJRU5ErkJggg==";

        private readonly string files = Directory.CreateTempSubdirectory("model").FullName;
        private readonly PlayerSession player;

        public ModelJobTests(PlanServerFixture server)
        {
            player = new PlayerSession(server);
        }

        public void Dispose()
        {
            player.Dispose();
            Directory.Delete(files, true);
        }

        [Fact]
        public void UploadedModelIsRenamedInTheEditorAndListedAndABrandIsCreated()
        {
            string model = Path.Combine(files, "office_chair.obj");
            File.WriteAllText(model, "mtllib office_chair.mtl\no chair\nv 0 0 0\nv 50 0 0\nv 50 80 0\nv 0 80 0\nv 0 0 40\nv 50 0 40\nv 50 80 40\nv 0 80 40\n"
                + "usemtl wood\nf 4 3 2 1\nf 6 7 8 5\nf 2 6 5 1\nf 8 7 3 4\nf 5 8 4 1\nf 3 7 6 2\n");
            File.WriteAllText(Path.Combine(files, "office_chair.mtl"), "newmtl wood\nKd 0.6 0.4 0.2\n");
            File.WriteAllBytes(Path.Combine(files, "wood_main.png"), Convert.FromBase64String(Picture));
            string picture = Path.Combine(files, "logo.png");
            File.WriteAllBytes(picture, Convert.FromBase64String(Picture));
            player.SignInBehindTheCheck("13919000001", "secret123");

            player.Command("click " + Menu + "MenuBtn/Button");
            player.Command("click " + Menu + "MenuDrowBox/ModelBtn/Button");
            player.WaitFor(Goods + "NoDataText \"暂无模型\"");
            player.WaitUntilIdle();

            // The tag box's 管理标签: two tags typed in, each kept by a press beside the input; the first renamed in
            // place, kept by a press beside it; the tag box lists both names as the server keeps them.
            const string Tags = "UIRoot/UITop/NewTagView(Clone)/Content/";
            player.Click(Goods + "TopBar/TagDropBox/MainToggle");
            player.Click(Goods + "TopBar/TagDropBox/List/OpenBtn");
            player.WaitUntilIdle();
            foreach (string tag in new[] { "卧室", "客厅" })
            {
                player.Command("type " + Tags + "AddGroup/AddInput " + tag);
                PressBesideTheTags();
                player.WaitFor("/Text \"" + tag + "\"");
            }
            player.Click(Tags + "TagObj(Clone)/Text");
            player.Command("type " + Tags + "TagObj(Clone)/InputField 书房");
            PressBesideTheTags();
            player.WaitFor(Tags + "TagObj(Clone)/Text \"书房\"");
            // The presses closed the tag box; opened again, it asks for the tags.
            player.Click("UIRoot/UITop/NewTagView(Clone)/Close");
            player.Click(Goods + "TopBar/TagDropBox/MainToggle");
            string box = player.WaitFor(Goods + "TopBar/TagDropBox/List/ItemToggle(Clone)[2]/Label \"客厅\"");
            Assert.Contains("ItemToggle(Clone)[1]/Label \"书房\"", box);
            Assert.DoesNotContain("卧室", box);
            player.Click(Goods + "TopBar/TagDropBox/MainToggle");
            // 标签管理: the blank cell's add, left empty by a click on the title, comes back; added again and given a tag,
            // the tag is kept once, with one new blank cell after it.
            const string Manager = "UIRoot/UIForward/TagManagerView(Clone)/";
            const string Cells = Manager + "ScrollView/Grid/TagItem(Clone)";
            player.Click(Goods + "TopBar/MoreOptionList/TagManage");
            player.WaitFor(Cells + "[2] \"\"");
            player.WaitUntilIdle();
            player.Click(Cells + "[2]/AddTagButton");
            player.Click(Manager + "TitleBar/Title");
            player.Click(Cells + "[2]/AddTagButton");
            player.Command("type " + Cells + "[2] 玄关");
            string cells = player.WaitFor(Cells + "[3] \"\"");
            Assert.Contains(Cells + "[2] \"玄关\"", cells);
            Assert.DoesNotContain(Cells + "[4]", player.WaitUntilIdle());
            player.Click(Manager + "TitleBar/back");
            player.Command("click " + Goods + "TopBar/AddGoodBtn");
            player.WaitFor(Upload + "classification/FirstLevelsBg/Grid/0/Text \"沙发\"");
            player.WaitUntilIdle();

            // Upload before a category is chosen: nothing is asked and nothing opens.
            player.Command("file " + model);
            Assert.DoesNotContain(Editor, player.Command("click " + Upload + "moveObj/UploadBtn"));
            player.Command("click " + Upload + "classification/FirstLevelsBg/Grid/0");
            player.Command("click " + Upload + "classification/SecondLevelsBg/Grid/second(Clone)");
            player.Command("click " + Upload + "moveObj/UploadBtn");
            player.WaitFor(Editor + "AdjustOrientationPanel/AdjustSizePanel/Length/Value/Text \"50cm\"");
            player.WaitUntilIdle();

            // 款式's material library (材质库): the paint picked gives the model's material its colour, and the changed
            // style takes its own picture.
            const string Materials = Editor + "AddTypePanel/MaterialPanel/";
            player.Click(Editor + "FunctionTag/Style");
            player.Click(Materials + "UpBtn");
            player.WaitFor(Materials + "MaterialEditorView/VerticalTableView/Viewport/Content/2/Name \"白色乳胶漆\"");
            player.WaitUntilIdle();
            player.Click(Materials + "MaterialEditorView/VerticalTableView/Viewport/Content/2");
            player.WaitFor(Materials + "BaseColorInput \"F2F0E6FF\"");
            // 基本信息's access: 公开 chosen from its bar shows on its button.
            player.Command("click " + Editor + "FunctionTag/Information");
            player.Click(Editor + "BasicInfoPanel/JurisdictionBtn");
            Assert.Contains(Editor + "BasicInfoPanel/JurisdictionBtn/Text \"公开（只允许使用）\"", player.Click(Editor + "BasicInfoPanel/AuthorityBar/Public"));
            Submit("小椅子", null);
            Assert.Contains(Editor + "SubmitPanle/infoSizeTx \"500*390*790 mm\"", player.Screen);
            Submit("大椅子", null);
            player.Command("click " + Editor + "FunctionTag/CloseBtn");
            player.WaitFor(Good + "Name \"大椅子\"");
            player.WaitUntilIdle();
            // Edited again, the good has the size and the material colour that went with the submit; left unsaved.
            const string Size = Editor + "AdjustOrientationPanel/AdjustSizePanel/";
            player.Click(Good + "Name");
            player.Click(Good + "DeleteAndEditView/EditBtn");
            string sizes = player.WaitFor(Size + "Length/Value/Text \"50cm\"");
            Assert.Contains(Size + "Width/Value/Text \"39cm\"", sizes);
            Assert.Contains(Size + "Heigh/Value/Text \"79cm\"", sizes);
            player.WaitUntilIdle();
            player.Click(Editor + "FunctionTag/Style");
            player.WaitFor(Materials + "BaseColorInput \"F2F0E6FF\"");
            player.Click(Editor + "FunctionTag/CloseBtn");
            // The message box takes clicks once it has come in.
            player.WaitFor("FalseAct/Button \"直接退出\"");
            player.WaitUntilIdle();
            player.Click("UIRoot/MessageBoxView/Action/False/FalseAct/Button");
            Assert.DoesNotContain("MessageBoxView", player.WaitUntilIdle());

            // A second good, in another category.
            player.Command("click " + Goods + "TopBar/AddGoodBtn");
            player.WaitUntilIdle();
            player.Command("click " + Upload + "classification/FirstLevelsBg/Grid/1");
            player.Command("click " + Upload + "classification/SecondLevelsBg/Grid/second(Clone)");
            player.Command("file " + model);
            player.Command("click " + Upload + "moveObj/UploadBtn");
            player.WaitFor(Editor + "AdjustOrientationPanel/AdjustSizePanel/Length/Value/Text \"50cm\"");
            player.WaitUntilIdle();
            // Its unit chosen in the size panel's drop-down: the model read in millimetres is a tenth of the size.
            player.Click(Editor + "AdjustOrientationPanel/AdjustSizePanel/Dropdown");
            player.Click(Editor + "AdjustOrientationPanel/AdjustSizePanel/Dropdown/Dropdown List/Item 0: 毫米(mm)");
            player.WaitFor(Editor + "AdjustOrientationPanel/AdjustSizePanel/Heigh/Value/Text \"80mm\"");
            Submit("餐桌", picture);
            player.Command("click " + Editor + "FunctionTag/CloseBtn");
            string screen = player.WaitFor(Goods + "SupScrollView/Viewport/Content/MyGood(Clone)[1]/Name \"餐桌\"");
            Assert.Contains(Good + "Name \"大椅子\"", screen);
            // The server built both models: no processing badge (处理中, 处理失败) shows.
            Assert.DoesNotContain("StatusImg/StatusText", screen);
            Assert.DoesNotContain("小椅子", screen);
            player.WaitUntilIdle();
            // 分类's 沙发 lists the chair, kept under its third level (三人沙发), and not the table.
            player.Click(Goods + "TopBar/ClassifyDropBox/MainToggle");
            player.Click(Goods + "TopBar/ClassifyDropBox/List/ItemToggle(Clone)[1]");
            player.WaitUntilIdle();
            string sofas = player.WaitWhile("餐桌");
            Assert.Contains(Good + "Name \"大椅子\"", sofas);
            Assert.DoesNotContain("餐桌", sofas);
            // The tag box's 客厅, which neither good has, lists none.
            player.Click(Goods + "TopBar/TagDropBox/MainToggle");
            player.WaitFor(Goods + "TopBar/TagDropBox/List/ItemToggle(Clone)[2]/Label \"客厅\"");
            player.Click(Goods + "TopBar/TagDropBox/List/ItemToggle(Clone)[2]");
            Assert.DoesNotContain("MyGood(Clone)", player.WaitFor(Goods + "NoDataText \"暂无模型\""));

            const string Brands = "UIRoot/UIForward/BrandManagerView(Clone)/";
            const string Apply = "UIRoot/UIForward/BrandApplyView(Clone)/";
            const string Create = "UIRoot/UIForward/CreateBrandView(Clone)/";
            player.Command("click " + Goods + "TopBar/MoreOptionList/BrandManage");
            player.WaitUntilIdle();
            player.Command("click " + Brands + "ApplyButton");
            player.WaitUntilIdle();
            player.Command("click " + Apply + "Buttons/CreateBrandButton");
            player.WaitUntilIdle();
            player.Command("type " + Create + "Name/NameInputField 小林家具");
            player.Command("file " + picture);
            player.Command("click " + Create + "Logo/UploadButton");
            player.Command("click " + Create + "ApplyButton");
            player.WaitFor("[button] " + Apply + "Buttons/CreateBrandButton");
            player.WaitUntilIdle();
            player.Command("click " + Apply + "TitleBar/back");
            // The new brand waits for review.
            Assert.Contains("BrandSingleItem(Clone)/Status \"审核中\"", player.WaitFor("BrandSingleItem(Clone)/BrandName \"小林家具\""));

            // The decorate catalogue's 个人 > 全部 lists both goods (GetGoodsItems for the user's own); the chair dropped in a
            // drawn room is clicked until it is there (its bundle loaded) and selected, with the size it was given.
            const string Control = "UIRoot/UIBack/DecorateControl/ObjectControl/";
            OpenTheCatalogueInADrawnRoom();
            player.Click(Sort + "FirstMenu/-1");
            string own = player.WaitFor(Sort + "supScrollView/Viewport/Content/1/Name \"餐桌\"");
            Assert.Contains(Sort + "supScrollView/Viewport/Content/0/Name \"大椅子\"", own);
            player.Click(Sort + "supScrollView/Viewport/Content/0");
            foreach (string step in new[] { "frames 5", "mouse 888 542", "frames 5", "press", "frames 2", "release" })
                player.Command(step);
            for (int i = 0; i < 10 && !player.Screen.Contains(Control + "button/more"); i++)
                foreach (string step in new[] { "frames 30", "press", "frames 2", "release", "frames 30" })
                    player.Command(step);
            player.Click(Control + "button/more");
            // The control rounds the config's size (the editor cuts 39.99 to 39).
            string placed = player.WaitFor(Control + "plane/scale/length/value \"50cm\"");
            Assert.Contains(Control + "plane/scale/width/value \"40cm\"", placed);
            Assert.Contains(Control + "plane/scale/height/value \"80cm\"", placed);
            // The light manager opened from the picture settings while the chair is selected (no lamp, its model a child of
            // the placed object) lists the room's lamp.
            player.ListTheLamps();

            // The server keeps the chair's files whole, as the editor cached them: the model by its file's full MD5, the
            // material library by the model's name with its underscore, and the model's information.
            HTTPStatus? signedIn = null;
            UserHelper.Login("13919000001", "secret123", string.Empty, status => signedIn = status);
            PlanServerFixture.RunUntil(() => signedIn != null);
            PersonalGoodsItems goods = null;
            APIHelper.GetPersonalGoodsItems(0, 1, 10, string.Empty, 0, 0, 0, (result, status) => goods = result);
            PlanServerFixture.RunUntil(() => goods != null);
            PersonalGoodsDetail chair = null;
            APIHelper.GetPersonalGoodsDetail(goods.Items.Single(g => g.Name == "大椅子").Id, (result, status) => chair = result);
            PlanServerFixture.RunUntil(() => chair != null);
            string hash = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(model))).ToLowerInvariant();
            Assert.Equal(new[] { hash + ".obj", "ModelInfo.json", "office_chair.mtl" }, chair.Config.Files.OrderBy(f => f));
        }

        [Fact]
        public void CatalogueGoodsAreFavouritedListedInTheFavouritesAndUnfavourited()
        {
            const string Items = Sort + "supScrollView/Viewport/Content/";
            player.SignInBehindTheCheck("13919000002", "secret123");
            OpenTheCatalogueInADrawnRoom();

            // Both sofas favourited with the collect button that the pointer over a good shows.
            Collect(Items + "0");
            Collect(Items + "1");
            player.Click(Sort + "FirstMenu/-1");
            player.WaitFor(Sort + "SecondMenu/-2/Label \"收藏\"");
            player.Click(Sort + "SecondMenu/-2");
            string favourites = player.WaitFor(Items + "1/Name \"皮质三人沙发\"");
            Assert.Contains(Items + "0/Name \"布艺三人沙发\"", favourites);
            Assert.DoesNotContain(Items + "2/", favourites);

            // In the favourites the same button unfavourites: the fabric sofa leaves the list.
            Collect(Items + "0");
            string left = player.WaitFor(Items + "0/Name \"皮质三人沙发\"");
            Assert.DoesNotContain(Items + "1/", left);
        }

        /// <summary>From the menu's 开始设计, an 8 by 6 room drawn, and the decorate catalogue (硬装) open over it in 3D.</summary>
        private void OpenTheCatalogueInADrawnRoom()
        {
            player.StartDesign();
            player.Command("click UIRoot/UIBack/DrawView(Clone)/Draw/Room");
            foreach (string step in new[] { "point 0 0", "press", "release", "point 8 6", "frames 2", "press", "release", "press 1", "release 1" })
                player.Command(step);
            player.WaitFor("面积: 48.00㎡");
            player.Command("click UIRoot/UIBack/MainView(Clone)/MenuBg/DecorateMenu/hard");
            player.WaitFor(Sort + "supScrollView/Viewport/Content/1/Name \"皮质三人沙发\"");
            // The mask that covers the views while the camera goes to 3D goes away.
            player.Command("frames 150");
        }

        /// <summary>The pointer over the good (on its info button), then its collect button clicked.</summary>
        private void Collect(string good)
        {
            player.Click(good + "/Info/Button");
            player.Click(good + "/CollectBtn");
            player.Command("frames 30");
        }

        /// <summary>A press and release on the tag view's title, beside its inputs, which ends what is typed in them.</summary>
        private void PressBesideTheTags()
        {
            foreach (string step in new[] { "mouse 960 760", "press", "release" })
                player.Command(step);
            player.WaitUntilIdle();
        }

        /// <summary>Names the good in the editor's information tab, gives its style a picture when one is given, and submits it.</summary>
        private void Submit(string name, string picture)
        {
            player.Command("click " + Editor + "FunctionTag/Information");
            player.WaitUntilIdle();
            player.Command("type " + Editor + "BasicInfoPanel/NameInputField " + name);
            if (picture != null)
            {
                player.Command("click " + Editor + "FunctionTag/Style");
                player.Command("click " + Editor + "AddTypePanel/StylePanle/AddRenderingBtn");
                player.Command("file " + picture);
                player.Command("click " + Editor + "AddTypePanel/RenderingPanel/LocalUpload");
            }
            player.Command("click " + Editor + "FunctionTag/Submit");
            player.WaitUntilIdle();
            Assert.Contains(Editor + "SubmitPanle/infoNameTx \"" + name + "\"", player.Command("click " + Editor + "SubmitPanle/Submit"));
            // The package and the picture go up first, then the good with its waiting panel.
            player.Command("frames 60");
            player.WaitUntilIdle();
        }
    }
}
