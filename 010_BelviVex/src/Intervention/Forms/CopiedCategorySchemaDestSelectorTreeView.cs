/*
 * Shows the category tree of a plan or questionnaire schema and turns a right-click choice into a
 * parent category and an insert index. Init builds the nodes, and each node's Tag holds its
 * category schema. OnNodeMouseClick remembers the clicked node and enables only the menu items
 * that fit it. contextMenu_ItemClicked reads that node back, works out the position and raises the
 * event.
 */
using System;
using System.Windows.Forms;
using BelviVex.Intervention.BOL;

namespace BelviVex.Intervention.Forms
{
    /// <summary>
    /// Tree of the category schemas of a plan/questionnaire schema. Right-clicking a node offers
    /// where to put the copied (or moved) category relative to it; the choice is raised as
    /// CopiedCategorySchemaDestinationChangedEvent.
    /// </summary>
    public class CopiedCategorySchemaDestSelectorTreeView : TreeView
    {
        public class CopiedCategorySchemaDestinationChangedEventArgs : EventArgs
        {
            public CategorySchemaNewLocationInfo NewLocationInfo { get; private set; }

            public CopiedCategorySchemaDestinationChangedEventArgs(CategorySchemaNewLocationInfo newLocationInfo)
            {
                NewLocationInfo = newLocationInfo;
            }
        }

        public delegate void CopiedCategorySchemaDestinationChangedDelegate(Object sender, CopiedCategorySchemaDestinationChangedEventArgs e);

        public event CopiedCategorySchemaDestinationChangedDelegate CopiedCategorySchemaDestinationChangedEvent;

        /// <summary>
        /// Set by Init; when true the source category is moved rather than copied, which changes
        /// both the tree that is built and the index that is worked out.
        /// </summary>
        protected Boolean _isCutPasteOperation;
        protected IntervPlanQuestCategorySchema _categorySchema_Src;
        /// <summary>
        /// Node of the last right-click; the menu is shown only after this is set, so item clicks
        /// always find it non-null.
        /// </summary>
        protected TreeNode _clickedNode;
        protected ContextMenuStrip _contextMenu = new ContextMenuStrip();
        protected ToolStripMenuItem _menuItem_InsertBefore = new ToolStripMenuItem("Insert before this category");
        protected ToolStripMenuItem _menuItem_InsertAfter = new ToolStripMenuItem("Insert after this category");
        protected ToolStripMenuItem _menuItem_AddAsSubcategory = new ToolStripMenuItem("Add as the last subcategory of this category");

        public CopiedCategorySchemaDestSelectorTreeView()
        {
            // Keeps the chosen destination highlighted after the tree loses focus.
            HideSelection = false;
            _contextMenu.Items.AddRange(new ToolStripItem[] { _menuItem_InsertBefore, _menuItem_InsertAfter, _menuItem_AddAsSubcategory });
            _contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(contextMenu_ItemClicked);
        }

        public void Init(Boolean isCutPasteOperation, Boolean copyAlsoSubcategories,
                         IntervPlanQuestCategorySchema categorySchema_Src, IntervPlanQuestCategorySchema categorySchema_Copy)
        {
            _isCutPasteOperation = isCutPasteOperation;
            _categorySchema_Src = categorySchema_Src;

            BeginUpdate();
            Nodes.Clear();
            // The root node stands for the schema's root category itself, so adding as a
            // subcategory of it puts the category at top level.
            IntervPlanQuestCategorySchema rootCategorySchema = categorySchema_Src.IntervPlanQuestSchema.RootCategorySchema;
            TreeNode rootNode = new TreeNode("Top level categories");
            rootNode.Tag = rootCategorySchema;
            Nodes.Add(rootNode);
            AddSubcategoryNodes(rootNode, rootCategorySchema);
            rootNode.Expand();
            EndUpdate();
        }

        /// <summary>
        /// Adds one node per subcategory in schema order and recurses into each, so node order
        /// matches each category's index in its parent.
        /// </summary>
        protected void AddSubcategoryNodes(TreeNode parentNode, IntervPlanQuestCategorySchema parentCategorySchema)
        {
            for (int i = 0; i < parentCategorySchema.NumOfSubcategories; i++)
            {
                IntervPlanQuestCategorySchema subcategory = parentCategorySchema[i];
                TreeNode node = new TreeNode(subcategory.Title);
                node.Tag = subcategory;
                parentNode.Nodes.Add(node);
                // A moved category can't go into its own subtree.
                if (!(_isCutPasteOperation && subcategory == _categorySchema_Src))
                {
                    AddSubcategoryNodes(node, subcategory);
                }
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Button != MouseButtons.Right)
                return;

            _clickedNode = e.Node;
            IntervPlanQuestCategorySchema categorySchema = (IntervPlanQuestCategorySchema)e.Node.Tag;
            // The root has no parent category, so it can't take a sibling before or after it.
            Boolean isRoot = (e.Node.Parent == null);
            _menuItem_InsertBefore.Enabled = !isRoot;
            _menuItem_InsertAfter.Enabled = !isRoot;
            // A moved category can't become its own child, and its descendants have no nodes to
            // click.
            _menuItem_AddAsSubcategory.Enabled = categorySchema.FindIfCanHaveSubcategories() &&
                                                 !(_isCutPasteOperation && categorySchema == _categorySchema_Src);
            _contextMenu.Show(this, e.Location);
        }

        void contextMenu_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
        {
            IntervPlanQuestCategorySchema categorySchema = (IntervPlanQuestCategorySchema)_clickedNode.Tag;
            IntervPlanQuestCategorySchema parent;
            int indexInParent;

            // As the last subcategory, the index is the current count, e.g. 3 for a parent with 3
            // subcategories.
            if (e.ClickedItem == _menuItem_AddAsSubcategory)
            {
                parent = categorySchema;
                indexInParent = parent.NumOfSubcategories;
            }
            else
            {
                // Before keeps the clicked category's index and after adds one, so clicking the
                // category at index 2 gives 2 or 3.
                parent = categorySchema.ParentCategorySchema;
                indexInParent = parent.IndexOfSubcategory(categorySchema) + (e.ClickedItem == _menuItem_InsertAfter ? 1 : 0);
            }

            // A moved category is removed from its parent before it is inserted, so the places
            // after it move up by one.
            if (_isCutPasteOperation && parent == _categorySchema_Src.ParentCategorySchema &&
                parent.IndexOfSubcategory(_categorySchema_Src) < indexInParent)
            {
                // Example: with the source at index 1, inserting after index 3 gives 4, which
                // becomes 3 and lands just after that category once the source is gone. Inserting
                // before or after the source itself gives back index 1.
                indexInParent--;
            }

            SelectedNode = _clickedNode;
            if (CopiedCategorySchemaDestinationChangedEvent != null)
            {
                CopiedCategorySchemaDestinationChangedEvent(this, new CopiedCategorySchemaDestinationChangedEventArgs(
                    new CategorySchemaNewLocationInfo(parent, indexInParent)));
            }
        }
    }
}
