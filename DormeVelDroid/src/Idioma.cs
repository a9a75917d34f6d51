/*
 * Localizes the start screen by a language index given at construction. imagenesInicio paints
 * image buttons from one of four three-image drawable sets. titulosInicio retitles the navigation
 * drawer menu and returns three string resource ids for the caller to use. Both methods read the
 * same idIdioma but map it differently, so a new language must be added to each switch.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Google.Android.Material.Navigation;

namespace DormeVel.Droid
{
    public class Idioma
    {
        /// <summary>
        /// Language index set at construction; no method changes it.
        /// </summary>
        private int idIdioma;
        /// <summary>
        /// Used only for its Resources when decoding drawables.
        /// </summary>
        private Activity activity;
        /// <summary>
        /// Each of the four image arrays holds three drawable ids, in the order the start buttons
        /// are passed; Spanish and Korean share the btnLogin drawable.
        /// </summary>
        private int[] imagenesInicioEn = {Resource.Drawable.btnReservar,
                                          Resource.Drawable.btnLoginEn,
                                          Resource.Drawable.btnSalirEn};
        
        private int[] imagensInicioJP = { Resource.Drawable.btnReservarjp,
                                         Resource.Drawable.btnLoginjp,
                                         Resource.Drawable.btnSalirjp };
        private int[] imagenInicioKO = { Resource.Drawable.btnReservarko,
                                       Resource.Drawable.btnLogin,
                                       Resource.Drawable.btnSalirko};
        private int[] imagenInicioEs = { Resource.Drawable.btnSolicitarViaje,
                                       Resource.Drawable.btnLogin,
                                       Resource.Drawable.btnSalir};
        public Idioma(Activity activity, int idIdioma) 
        {
            this.idIdioma = idIdioma;
            this.activity = activity;
        }
        /// <summary>
        /// Paints buttons[i] with the i-th image of the language's set, decoded by ResizeImage with
        /// a 200 by 200 request size. The buttons array may hold at most three entries, since each
        /// set has three; a fourth would index past the array's end. An index with no case leaves
        /// every button unchanged.
        /// </summary>
        public void imagenesInicio(ImageButton[] buttons)
        {
            int ctnIndice = 0;
            switch (idIdioma)
            {
                // Indexes 0 and 1 both select the Spanish set.
                case 0:
                case 1:
                    foreach (ImageButton b in buttons)
                    {
                        b.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(activity.Resources, imagenInicioEs[ctnIndice], 200, 200));
                        ctnIndice++;
                    }
                    break;
                case 2:
                    foreach (ImageButton b in buttons)
                    {
                        b.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(activity.Resources, imagenesInicioEn[ctnIndice], 200, 200));
                        ctnIndice++;
                    }
                    break;
                case 3:
                    foreach (ImageButton b in buttons)
                    {
                        b.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(activity.Resources, imagensInicioJP[ctnIndice], 200, 200));
                        ctnIndice++;
                    }
                    break;
                case 4:
                    foreach (ImageButton b in buttons)
                    {
                        b.SetImageBitmap(new ResizeImage().decodeImageBitmapFromResource(activity.Resources, imagenInicioKO[ctnIndice], 200, 200));
                        ctnIndice++;
                    }
                    break;
            }
        }
        /// <summary>
        /// Returns the three string resource ids for the current language, or null when the mapped
        /// index matches no case, for example idIdioma 5 or a negative value. Only the non-zero
        /// cases retitle the menu, and they address items 0 through 6, so the drawer's menu must
        /// hold at least seven items.
        /// </summary>
        public int[] titulosInicio(NavigationView navigationView) 
        {
            int[] mens = null;
            Android.Views.IMenu menu = navigationView.Menu;
            // idIdioma comes in the app's numbering, as imagenesInicio reads it (1 Spanish,
            // 2 English, 3 Japanese, 4 Korean); the cases below have Spanish at 0 and English at 1,
            // and no Japanese case, so Japanese keeps the layout's titles as case 0 does.
            switch (idIdioma == 2 ? 1 : idIdioma == 1 || idIdioma == 3 ? 0 : idIdioma)
            {
                // Reached for idIdioma 0, 1 and 3 alike, so all three return the same three ids.
                case 0:
                    mens = new int[]{Resource.String.menu_reservar,Resource.String.menu_mensajeES,Resource.String.menu_viajes};
                    break;
                // Reached only for idIdioma 2: for example, idIdioma 2 maps to 1, returns the
                // English-named ids and rewrites all seven menu titles in item order.
                case 1:
                    mens = new int[]{Resource.String.menu_mensaje,
                                    Resource.String.menu_reservaren,
                                    Resource.String.menu_viajesen};
                    // Titles are set by position, so reordering the menu items in the layout
                    // changes which item gets which title.
                    menu.GetItem( 0).SetTitle(Resource.String.menu_inicio);
                    menu.GetItem( 1).SetTitle(Resource.String.menu_chat);
                    menu.GetItem( 2).SetTitle(Resource.String.menu_perfil);
                    menu.GetItem( 3).SetTitle(Resource.String.menu_promos);
                    menu.GetItem( 4).SetTitle(Resource.String.menu_tarifas);
                    menu.GetItem( 5).SetTitle(Resource.String.menu_ayuda);
                    menu.GetItem( 6).SetTitle(Resource.String.menu_info);
                    break;
                case 2:
                    mens = new int[]{Resource.String.menu_mensajefr,
                                     Resource.String.menu_reservarfr,
                                     Resource.String.menu_viajesfr};
                    menu.GetItem(0).SetTitle(Resource.String.menu_iniciofr);
                    menu.GetItem(1).SetTitle(Resource.String.menu_chatfr);
                    menu.GetItem(2).SetTitle(Resource.String.menu_perfilfr);
                    menu.GetItem(3).SetTitle(Resource.String.menu_promosfr);
                    menu.GetItem(4).SetTitle(Resource.String.menu_tarifasfr);
                    menu.GetItem(5).SetTitle(Resource.String.menu_ayudafr);
                    menu.GetItem(6).SetTitle(Resource.String.menu_infofr);
                    break;
                case 3:
                    mens = new int[]{Resource.String.menu_mensajept,
                                     Resource.String.menu_reservarpt,
                                     Resource.String.menu_viajespt};
                    menu.GetItem(0).SetTitle(Resource.String.menu_iniciopt);
                    menu.GetItem(1).SetTitle(Resource.String.menu_chatpt);
                    menu.GetItem(2).SetTitle(Resource.String.menu_perfilpt);
                    menu.GetItem(3).SetTitle(Resource.String.menu_promospt);
                    menu.GetItem(4).SetTitle(Resource.String.menu_tarifaspt);
                    menu.GetItem(5).SetTitle(Resource.String.menu_ayudapt);
                    menu.GetItem(6).SetTitle(Resource.String.menu_infopt);
                    break;
                // idIdioma 4 passes through the mapping unchanged and lands here.
                case 4:
                    mens = new int[]{Resource.String.menu_mensajeko,
                                     Resource.String.menu_reservarko,
                                     Resource.String.menu_viajesko };
                    menu.GetItem(0).SetTitle(Resource.String.menu_inicioko);
                    menu.GetItem(1).SetTitle(Resource.String.menu_chatko);
                    menu.GetItem(2).SetTitle(Resource.String.menu_perfilko);
                    menu.GetItem(3).SetTitle(Resource.String.menu_promosfr);
                    menu.GetItem(4).SetTitle(Resource.String.menu_tarifasko);
                    menu.GetItem(5).SetTitle(Resource.String.menu_ayudako);
                        menu.GetItem(6).SetTitle(Resource.String.menu_infoko);
                    break;
            }
            // A new array is allocated on each call, so callers may keep or change it.
            return mens;
        }
    }
}
