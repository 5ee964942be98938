namespace ObvaTo.Forms
{
}
