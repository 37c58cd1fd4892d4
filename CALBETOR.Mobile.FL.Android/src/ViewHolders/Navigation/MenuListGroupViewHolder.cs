/*
 * Keeps the title, toggle image and icon of one menu group row, looked up once from the item view.
 * It attaches no tap handlers of its own.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Navigation
{
    public class MenuListGroupViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }
        public ImageView ToggleImageView { get; set; }
        public ImageView IconImageView { get; set; }
        
        public MenuListGroupViewHolder(View itemView) : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.text_title_group);
            ToggleImageView = itemView.FindViewById<ImageView>(Resource.Id.image_view_toggle);
            IconImageView = itemView.FindViewById<ImageView>(Resource.Id.image_view_menu_icon);
        }
    }

}
