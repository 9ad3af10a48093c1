/*
 * Group-selectable button that swaps the inherited tk2dButton frame names between a selected set
 * and a normal set. ButtonGroup's Select and Deselect go through ChangeState, which acts only when
 * the state really changes. UpdateImage then rewrites the up, down and pressed names and refreshes
 * the sprite IDs. Awake applies the names for the initial state.
 */
using UnityEngine;

public class SelectedButton : BaseButton 
{
    public bool State = false;

    //
    //
    //  INTERFACE EXPOSURE
    //
    //

    public string selectedButtonSprite = "store_car_down";
    public string selectedPressedSprite = "store_car_up";
    public string selectedUpSprite = "store_car_down";
    public string selectedDownSprite = "store_car_up";

    

    //
    //
    //  CLASS METHODS
    //
    //

    public bool ChangeState( bool newState )
    {
        // Returns false and touches nothing when already in the requested state, so repeated group
        // deselects leave the sprite alone.
        if ( State != newState )
        {
            State = newState;

            if( sprite )
            {
                // Shows the new up frame at once by name lookup, before UpdateImage refreshes the
                // stored IDs.
                if ( newState == true )
                {   
                    buttonUpSprite = this.selectedButtonSprite;
                    sprite.spriteId = sprite.GetSpriteIdByName(this.selectedButtonSprite);
                }
                else
                {
                    buttonUpSprite = this.selectedUpSprite;
                    sprite.spriteId = sprite.GetSpriteIdByName(this.buttonUpSprite);
                }
            }

            UpdateImage();

            return true;
        }
        return false;
    }

    public void UpdateImage()
    {
        // While selected, all three frames use the same name, so pressing does not change the
        // look.
        if ( State )
        {
            buttonUpSprite      = selectedButtonSprite;
            buttonDownSprite    = selectedButtonSprite;
            buttonPressedSprite = selectedButtonSprite;
        }
        else
        {
            buttonUpSprite      = selectedUpSprite;
            buttonDownSprite    = selectedDownSprite;
            buttonPressedSprite = selectedPressedSprite;
        }

        if( sprite )
        {
            UpdateSpriteIds();
        }
    }

    //
    //
    //  MONOBEHAVIOUR METHODS
    //
    //

    public void Awake()
    {
        UpdateImage();
    }

    private void OnClick( tk2dButton button )
    {
    }

    public override void Select()
    {
        this.ChangeState( true );
    }

    public override void Deselect()
    {
        this.ChangeState( false );
    }
}
