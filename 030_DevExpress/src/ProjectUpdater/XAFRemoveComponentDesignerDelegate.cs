namespace DevExpress.ProjectUpdater {
}
